/*
 * Wraps AudioController calls in static helpers and keeps the audio listener on the current
 * camera. Awake stores the instance and finds the object tagged Listener. During INGAME, Update
 * moves that object to CameraManager.prevActiveCamera. If no camera has been recorded yet, it uses
 * the first child of GameManager's triggerFirstCam instead. The settings helpers share the _music
 * flag: while settings are open the music volume drops to 0.5, and on exit it goes back to 1, but
 * only when music is on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Audiomanager : MonoBehaviour
{
    public static Audiomanager instance;
    public static GameObject audioListen;
    /// <summary>
    /// Shared by OpenSetting, ExitSetting and MusicOnOff; while false, the two settings helpers
    /// leave the music volume at 0.
    /// </summary>
    public static bool _music = true;

    void Awake()
    {
        instance = this;
        audioListen = GameObject.FindGameObjectWithTag("Listener");
    }

    void Start()
    {
    }

    void Update()
    {
        if(GameController.CurSCene != GAME_SCENE.INGAME) return;
        if(CameraManager.prevActiveCamera != null) audioListen.transform.position = CameraManager.prevActiveCamera.transform.position;
        else audioListen.transform.position = GameManager.Instance.triggerFirstCam.transform.GetChild(0).transform.position;
    }

    public static void PlaySound(string name)
    {
        AudioController.Play(name);
    }
    public static void PlaySound(string name, Transform pos)
    {
        AudioController.Play(name, pos);
    }
    public static void StopSound(string name)
    {
        AudioController.Stop(name);
    }
    public static void PlayMusic(string name)
    {
        AudioController.PlayMusic(name);
    }
    public static void StopMusic(float delay = 0)
    {
        AudioController.StopMusic(delay);
    }

    public static void OpenSetting()
    {
        if (_music)
        {
            AudioController.SetCategoryVolume("Music", 0.5f);
        }
    }

    public static void ExitSetting()
    {
        if (_music)
        {
            AudioController.SetCategoryVolume("Music", 1f);
        }
    }

    public static void MusicOnOff()
    {
        if (_music)
        {
            // The pressed button is tinted, so this needs a currently selected UI object that
            // carries an Image.
            EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color = Color.grey;
            AudioController.SetCategoryVolume("Music", 0f);
            _music = false;
        }
        else
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color = Color.white;
            // Turning music back on restores 0.5, the same level OpenSetting uses; ExitSetting
            // later raises it to 1 because _music is true again.
            AudioController.SetCategoryVolume("Music", 0.5f);
            _music = true;
        }
    }

    public static void SfxOnOff()
    {
        // The SFX volume alone decides the toggle. At exactly 1, all five categories go off; at
        // exactly 0, all five go on. Any other value changes nothing.
        if (AudioController.GetCategoryVolume("SFX") == 1f)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color = Color.grey;
            AudioController.SetCategoryVolume("SFX", 0f);
            AudioController.SetCategoryVolume("Ambient", 0f);
            AudioController.SetCategoryVolume("Ambient SFX", 0f);
            AudioController.SetCategoryVolume("SFX_Indoor", 0f);
            AudioController.SetCategoryVolume("SFX_Heart", 0f);
        }
        else if (AudioController.GetCategoryVolume("SFX") == 0f)
        {
            EventSystem.current.currentSelectedGameObject.GetComponent<Image>().color = Color.white;
            AudioController.SetCategoryVolume("SFX", 1f);
            AudioController.SetCategoryVolume("Ambient", 1f);
            AudioController.SetCategoryVolume("Ambient SFX", 1f);
            AudioController.SetCategoryVolume("SFX_Indoor", 1f);
            AudioController.SetCategoryVolume("SFX_Heart", 1f);
        }
    }
}
