// The example's host: it does Unity's part and no more. It loads the scene, runs frames and takes
// typed commands for what a player does and what the engine would fire (animation events, states).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// The step handed to every Engine.Frame and Engine.Run call in this host, so all frames it
    /// runs share one length.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Built once, in the constructor, and kept for the life of the host; Show reads its panels and
    /// player from it.
    /// </summary>
    public readonly Scene scene;

    /// <summary>
    /// Snapshot of every static field of the game's assembly that can be reassigned, taken by the
    /// first Host in the process and shared by all later ones. Values are stored as read, so a
    /// field holding an object gets that same object back, not a copy of its launch contents.
    /// </summary>
    static Dictionary<FieldInfo, object> launch;

    /// <summary>
    /// Restores the statics, optionally seeds the random numbers, builds the scene and runs one
    /// frame. The order matters: statics are put back before Scene.Build so that the scripts made
    /// there start from launch values.
    /// </summary>
    public Host(int? seed = null)
    {
        // A fresh start of the game: its static state as at the first launch in this process.
        launch ??= typeof(GameManager).Assembly.GetTypes()
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        // Puts each field back to its launch value, undoing whatever an earlier host in the same
        // process left behind.
        foreach (var (field, value) in launch) field.SetValue(null, value);
        // With a seed, UnityEngine.Random draws from a System.Random with that seed; without one,
        // the generator is not touched here.
        if (seed is int s) UnityEngine.Random.generator = new System.Random(s);
        scene = Scene.Build();
        // One frame runs before any command, so the first command meets a scene that has been
        // through a frame.
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// Game time passes in steps of FrameTime through Engine.Run; the "wait" command and callers
    /// outside use this.
    /// </summary>
    public void Wait(float seconds) => Engine.Run(seconds, FrameTime);

    /// <summary>Runs one command line; returns false when the game has quit.</summary>
    public bool Execute(string line, TextWriter output)
    {
        // Splits on spaces and drops empty pieces, so "  wait   1.5 " gives the two words "wait"
        // and "1.5".
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with "#" do nothing.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        // Only these three exception types become "error:" lines. A missing word gives
        // IndexOutOfRangeException, a bad number gives FormatException, and an unknown key or
        // animator gives ArgumentException; any other exception leaves Execute.
        try { Command(words, output); }
        catch (Exception e) when (e is ArgumentException or FormatException or IndexOutOfRangeException)
        {
            output.WriteLine("error: " + e.Message);
        }
        // Once the game sets Application.quit this is false, which ends the read loop in Program.
        return !Application.quit;
    }

    /// <summary>
    /// Dispatches on the first word. Each case reads its own arguments by index, so a missing one
    /// surfaces as the IndexOutOfRangeException that Execute reports.
    /// </summary>
    void Command(string[] words, TextWriter output)
    {
        switch (words[0])
        {
            case "wait":
                Wait(Number(words[1]));
                break;
            case "call":
                // The third word, if present, is the single argument to the method; words after it
                // are ignored.
                if (!Call(words[1], words.Length > 2 ? words[2] : null)) output.WriteLine("not pressed: the button is not on screen or not interactable");
                break;
            case "tap":
                // The two numbers are world x and z on the ground plane, not screen coordinates.
                if (!Tap(Number(words[1]), Number(words[2]))) output.WriteLine("not on screen: behind the camera");
                break;
            case "key":
                // The key is pressed, then one frame runs so the game can read it.
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                Engine.Frame(FrameTime);
                break;
            case "play":
                // Engine.Find looks the object up by name; a missing object or one without an
                // Animator becomes an ArgumentException, reported as an error line.
                var animator = Engine.Find(words[1])?.GetComponent<Animator>() ?? throw new ArgumentException("no animator on " + words[1]);
                // The rest of the words are joined back with spaces, so multi-word state names
                // such as "Fix Idle 1" reach Play intact.
                animator.Play(string.Join(" ", words.Skip(2)));
                break;
            case "show":
                output.Write(Show());
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same on every machine; "1,5" throws FormatException.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// A button press or an animation event: the public method on the scene's component. A button
    /// (an object named after the method) that is not on screen or not interactable is not pressed.
    /// </summary>
    public bool Call(string target, string argument = null)
    {
        // The target has the form "Type.Method", for example "UIMenuManager.ButtonPlayPressed";
        // without a dot, parts[1] throws IndexOutOfRangeException.
        string[] parts = target.Split('.');
        // Matches components by class name. Active ones sort first and OrderBy keeps the original
        // order among ties, so the first active match found is used.
        var component = Engine.FindAll<MonoBehaviour>().Where(c => c.GetType().Name == parts[0])
            .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault()
            ?? throw new ArgumentException("no " + parts[0] + " in the scene");
        // Picks the first public method with that name whose parameter count is 0, or 1 when an
        // argument was given.
        var method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1))
            ?? throw new ArgumentException($"no method {target} taking {(argument == null ? "no" : "one")} argument");
        // Every object named like the method counts as that method's button, whether active or
        // not.
        var buttons = Engine.All.Where(o => o.name == parts[1]).ToList();
        // A button is pressable when it is active in the hierarchy and its Button is interactable;
        // objects with no Button component count as interactable.
        var button = buttons.FirstOrDefault(b => b.activeInHierarchy && (b.GetComponent<Button>()?.interactable ?? true));
        // If buttons exist but none is pressable, nothing is called. If no object has that name,
        // as with animation events, the call goes ahead.
        if (buttons.Count > 0 && button == null) return false;
        // Selects the pressed button in the EventSystem before the method runs.
        if (button != null) EventSystem.current.SetSelectedGameObject(button);
        // The text argument is converted to the parameter's type with invariant culture, for
        // example "3" to an int.
        object[] args = argument == null ? new object[0]
            : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        // Exceptions thrown inside the game method are logged through Debug.LogException with the
        // inner exception; the call still returns true.
        try { method.Invoke(component, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        return true;
    }

    /// <summary>A tap on the ground at (x, 0, z) through the active camera, for one frame.</summary>
    public bool Tap(float x, float z)
    {
        // Projects the ground point through the camera stored in CameraManager.prevActiveCamera.
        Vector3 screen = CameraManager.prevActiveCamera.WorldToScreenPoint(new Vector3(x, 0, z));
        // A screen z of zero or less means the point is at or behind the camera, so no tap
        // happens.
        if (screen.z <= 0) return false;
        // Clears any selection that Call may have set before the mouse press is made.
        EventSystem.current.SetSelectedGameObject(null);
        // The press is made, then exactly one frame runs with it.
        Input.PressMouse(screen);
        Engine.Frame(FrameTime);
        return true;
    }

    /// <summary>What a player would see.</summary>
    public string Show()
    {
        // Builds the report line by line; the player and level lines appear only in the story and
        // escape-room scenes, and the sound, ad and analytics lines appear in every scene.
        var text = new StringWriter();
        var gm = GameManager.Instance;
        text.WriteLine($"scene: {GameController.CurSCene}, time {Time.time:0.00} s");
        // Only panels active in the hierarchy are listed, so a panel under a hidden parent is left
        // out.
        text.WriteLine("panels: " + string.Join(", ", scene.panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        // Each visible label with non-empty text is printed as "parent/name: text"; a label with
        // no parent prints as "/name".
        foreach (var label in Engine.FindAll<Text>().Where(t => t.gameObject.activeInHierarchy && t.text != ""))
            text.WriteLine($"{label.transform.parent?.gameObject.name ?? ""}/{label.name}: {label.text}");
        if (GameController.CurSCene == GAME_SCENE.INGAME || GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {
            var agent = scene.player.GetComponent<UnityEngine.AI.NavMeshAgent>();
            // The story shows the level number and the escape rooms show the stage number.
            string place = GameController.CurSCene == GAME_SCENE.INGAME ? "level " + gm.currentLevel : "stage " + MiniGamesManager.instance.currentStage;
            // Battery is printed as a rounded percent, so a value of 0.756 shows as 76%. Speed
            // prints as 0 while the NavMeshAgent is disabled.
            text.WriteLine($"player: {place}, at {scene.player.transform.position}, health {gm.player.health}, battery {Mathf.RoundToInt(gm.valueBattery * 100)}%, speed {(agent.enabled ? agent.speed : 0)}"
                + (scene.player.GetComponent<Animator>().GetBool("isDead") ? ", dead" : ""));
            // The attack button has three states: hidden when inactive, "ready" when interactable,
            // and "cooling" otherwise.
            var attack = UIscript.instance.buttonAttack;
            text.WriteLine("camera: " + (CameraManager.prevActiveCamera ? CameraManager.prevActiveCamera.name : "none")
                + ", torch " + (PlayerScript.Instance.LightHp.activeSelf ? "on" : "off")
                + ", beam " + (PlayerScript.Instance.LightHp.GetComponent<VLB.VolumetricLightBeam>().enabled ? "on" : "off")
                + ", action button " + (UIscript.instance.buttonAction.activeInHierarchy ? "shown" : "hidden")
                + ", attack button " + (!attack.activeInHierarchy ? "hidden" : attack.GetComponent<Button>().interactable ? "ready" : "cooling"));
            // What stands in the level or stage in play: only the objects that are on.
            var here = Engine.All.Where(o => o.activeInHierarchy).ToList();
            // Enemies are found by layer. Child 1 is the "Mesh" child that Scene.Enemy adds after
            // "Body", and the animator state is printed only when a controller function is set.
            Line(text, "enemies", here.Where(o => o.layer == Scene.EnemyLayer).Select(o => $"{o.name} at {o.transform.position}, "
                + (o.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled ? "shown" : "hidden")
                + (o.GetComponent<Animator>().controller != null ? ", " + o.GetComponent<Animator>().state : "")));
            // A candle is "lit" when its child 0, the "Flame" that Scene.Candle creates switched
            // off, is active.
            Line(text, "candles", here.Where(o => o.tag == "Candle").Select(o => $"{o.transform.position} " + (o.transform.GetChild(0).gameObject.activeSelf ? "lit" : "out")));
            Line(text, "items", here.Where(o => o.GetComponent<ItemScript>() != null).Select(o => $"{o.name} at {o.transform.position}"));
            // Item ids index spriteItems, so id 1 prints that sprite's name. The matches count is
            // added only when it is above zero.
            text.WriteLine("inventory: " + string.Join(", ", gm.idInventoryCollected.Select(id => gm.spriteItems[id].name)) + (gm.totalMatches > 0 ? $" ({gm.totalMatches} matches)" : ""));
        }
        // Lists only particle systems played at least once, with their play counts.
        var particles = Engine.FindAll<ParticleSystem>().Where(p => p.playCount > 0).Select(p => $"{p.name} x{p.playCount}").ToList();
        if (particles.Count > 0) text.WriteLine("particles: " + string.Join(", ", particles));
        text.WriteLine("sounds: " + string.Join(", ", AudioController.playing));
        text.WriteLine("music: " + (AudioController.music ?? "none"));
        text.WriteLine("analytics: " + string.Join(", ", GameAnalytics.designEvents.Select(e => e.value is float v ? $"{e.name}={v}" : e.name)));
        var admob = AdMobController.Instance;
        var inmobi = InMobiInitializer.Instance;
        // GetValueOrDefault gives 0 for a placement that has never been shown.
        text.WriteLine($"ads shown: Unity Ads video {Advertisement.shown.GetValueOrDefault("video")}, rewarded {Advertisement.shown.GetValueOrDefault("rewardedVideo")}; "
            + $"AdMob interstitial {admob.interstitial.showCount}, rewarded {admob.rewardBasedVideo.showCount}; "
            + $"InMobi interstitial {inmobi.interstitialAd.showCount}, rewarded {inmobi.rewardedVideoAd.showCount}; banner {(admob.bannerView.shown ? "shown" : "hidden")}");
        // The "opened:" line is written only once a URL has been opened.
        if (Application.openedURLs.Count > 0) text.WriteLine("opened: " + string.Join(", ", Application.openedURLs));
        return text.ToString();
    }

    /// <summary>
    /// Writes the titled line only when there is at least one entry, so empty groups leave no line.
    /// </summary>
    static void Line(TextWriter text, string title, IEnumerable<string> entries)
    {
        if (entries.Any()) text.WriteLine(title + ": " + string.Join("; ", entries));
    }
}
