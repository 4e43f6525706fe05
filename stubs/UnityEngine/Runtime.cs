// Stand-in for the rest of the Unity engine the scripts use (UnityEngine): animator, particles,
// renderers, sprites, input, saved preferences and the application.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its parameters and a current state name; there are no clips. Where the scene gives it
    /// a controller, the controller selects the state from the parameters.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public System.Func<Animator, string> controller;
        string current = "";
        public bool applyRootMotion;

        public string state
        {
            get => controller?.Invoke(this) ?? current;
            set => current = value;
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTrigger(string name) => parameters[name] = true;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public class ParticleSystem : Component
    {
        public int playCount;
        public void Play() => playCount++;
    }

    public class SkinnedMeshRenderer : Behaviour { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public enum KeyCode { None, Escape }

    /// <summary>Set by the host for one frame.</summary>
    public static class Input
    {
        static bool mouseDown;
        static KeyCode keyDown;
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && keyDown == key;
        public static void PressMouse(Vector3 position) { mousePosition = position; mouseDown = true; }
        public static void PressKey(KeyCode key) => keyDown = key;
        internal static void EndFrame() { mouseDown = false; keyDown = KeyCode.None; }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        public static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static PlayerPrefs() { Engine.reset += values.Clear; }

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0f;
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    /// <summary>Opened pages and a quit are recorded; the host ends on quit.</summary>
    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quit;
        static Application() { Engine.reset += () => { openedURLs.Clear(); quit = false; }; }

        public static void OpenURL(string url) => openedURLs.Add(url);
        public static void Quit() => quit = true;
    }
}
