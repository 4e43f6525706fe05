// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems).
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>A pressed button is selected; a tap on the ground deselects.</summary>
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        void OnEnable() => current = this;
    }
}
