// The example's scene: the objects, components and references that the game's scripts look up,
// as the Unity scene holds them. Art is a blank placeholder; positions are in world units.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds, in code, the objects that the game's scripts expect: the UI panels and buttons, the
/// player, six story levels and fifty escape-room stages. It also wires the manager components to
/// all of them.
/// </summary>
public class Scene
{
    /// <summary>
    /// Object layer numbers. CreateStory turns them into masks: 1 &lt;&lt; 8 = 256 for the ground
    /// and 1 &lt;&lt; 10 = 1024 for enemies.
    /// </summary>
    public const int GroundLayer = 8, EnemyLayer = 10;
    /// <summary>
    /// Every one of the fifty escape-room stages gets this timer in CreateEscapeRooms.
    /// </summary>
    public const float StageTimer = 30f;
    /// <summary>
    /// Origins of the six story levels, in level order. GameManager gets a clone, so changes made
    /// to its startPos do not reach this array.
    /// </summary>
    public static readonly Vector3[] LevelPositions =
    {
        new Vector3(0, 0, 0), new Vector3(0, 0, 83), new Vector3(-2, 0, 175),
        new Vector3(-95, 0, 303), new Vector3(-105, 0, 492), new Vector3(-105, 0, 620)
    };

    public GameObject player, storyGame, miniGames;
    /// <summary>
    /// Filled by CreateStory; the index is the level number.
    /// </summary>
    public readonly GameObject[] levels = new GameObject[6];
    /// <summary>
    /// Every panel made through Panel, in creation order; Host.Show lists the active ones.
    /// </summary>
    public readonly List<GameObject> panels = new List<GameObject>();
    public GameObject canvas;
    /// <summary>
    /// Set in CreateStory and read again in CreateEscapeRooms, so CreateStory must run first.
    /// </summary>
    GameManager gm;

    /// <summary>Where stage n of the escape rooms lies.</summary>
    public static Vector3 StagePosition(int stage) => new Vector3(300 + stage % 10 * 70, 0, -300 - stage / 10 * 70);

    static Sprite Blank(string name) => new Sprite(name);

    /// <summary>
    /// Parents with worldPositionStays false, then sets the world position, so position is a world
    /// position whatever the parent is. Deactivation comes last.
    /// </summary>
    static GameObject Make(string name, GameObject parent, Vector3 position, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The center sits at half the height, so the box rises from the object's origin: a height of 2
    /// spans y 0 to 2. It is a trigger unless the caller changes that.
    /// </summary>
    static BoxCollider Box(GameObject go, float x, float y, float z)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.center = new Vector3(0, y / 2, 0);
        box.isTrigger = true;
        return box;
    }

    /// <summary>A closed door: an active solid box stops whoever walks into it.</summary>
    static GameObject Door(string name, GameObject parent, Vector3 position, float width, bool active = true)
    {
        var door = Make(name, parent, position, active);
        Box(door, width, 3, 1).isTrigger = false;
        return door;
    }

    /// <summary>
    /// A 1-high box centered at -0.5, so its top face lies at the object's height; it is tagged
    /// with GroundLayer for gm.layerMask.
    /// </summary>
    static GameObject Ground(string name, GameObject parent, Vector3 center, float width, float depth)
    {
        var go = Make(name, parent, center);
        go.layer = GroundLayer;
        Box(go, width, 1, depth).center = new Vector3(0, -0.5f, 0);
        return go;
    }

    /// <summary>
    /// A 2x2x2 trigger carrying PropClass. The object is made active and switched off only after
    /// its fields are set.
    /// </summary>
    static PropClass Prop(string name, GameObject parent, Vector3 position, PROP_TYPE type, string dialog = "", PROP_TYPE restart = PROP_TYPE.UNTAGGED, bool active = true)
    {
        var go = Make(name, parent, position);
        Box(go, 2, 2, 2);
        var prop = go.AddComponent<PropClass>();
        prop._proptype = type;
        prop._restart_type = restart;
        prop._dialogId = dialog;
        if (!active) go.SetActive(false);
        return prop;
    }

    /// <summary>A pick-up named by its inventory id ("0" key, "1" hammer, "2" matches), or a battery.</summary>
    static PropClass Item(string id, GameObject parent, Vector3 position, PROP_TYPE type = PROP_TYPE.UNTAGGED, bool active = true)
    {
        // ItemScript is what Host.Show uses to list items.
        var prop = Prop(id, parent, position, type, active: active);
        prop.gameObject.AddComponent<ItemScript>();
        return prop;
    }

    /// <summary>
    /// The "Candle" tag is what Host.Show searches for. The collider shrinks to 1x1x1, and the
    /// Flame child starts off, so the candle starts unlit.
    /// </summary>
    static GameObject Candle(GameObject parent, Vector3 position)
    {
        var candle = Prop("Candle", parent, position, PROP_TYPE.CANDLE).gameObject;
        candle.tag = "Candle";
        candle.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);
        Make("Flame", candle, position + new Vector3(0, 1, 0), false);
        return candle;
    }

    /// <summary>
    /// A trigger zone with a child camera at center + cameraOffset looking at the center. Only the
    /// zone marked first starts with its camera and CameraScript enabled. Callers that need the
    /// zone take the camera's transform.parent.
    /// </summary>
    static Camera CameraZone(string name, GameObject parent, Vector3 center, Vector3 size, Vector3 cameraOffset, CAMERA_TYPE type, bool first = false, bool disableBeam = false)
    {
        var zone = Make(name, parent, center);
        Box(zone, size.x, size.y, size.z);
        var cam = Make(name + " Camera", zone, center + cameraOffset);
        cam.transform.LookAt(center);
        var camera = cam.AddComponent<Camera>();
        var script = cam.AddComponent<CameraScript>();
        script._type = type;
        script.offset = cameraOffset;
        camera.enabled = script.enabled = first;
        var collider = zone.AddComponent<CameraCollider>();
        collider._cam = camera;
        collider.DisableBeam = disableBeam;
        return camera;
    }

    /// <summary>
    /// Panels start inactive unless asked otherwise, and each is recorded in panels.
    /// </summary>
    GameObject Panel(string name, GameObject parent, bool active = false)
    {
        var go = Make(name, parent, Vector3.zero, active);
        panels.Add(go);
        return go;
    }

    /// <summary>The buttons on a panel, each an object named after the method that it calls.</summary>
    static void Buttons(GameObject panel, params string[] methods)
    {
        foreach (var method in methods) Make(method, panel, Vector3.zero);
    }

    static Text Label(string name, GameObject parent)
    {
        return Make(name, parent, Vector3.zero).AddComponent<Text>();
    }

    static Image Picture(string name, GameObject parent, bool active = true)
    {
        return Make(name, parent, Vector3.zero, active).AddComponent<Image>();
    }

    /// <summary>
    /// Enemies go on EnemyLayer, turned by facing degrees about the vertical axis. "Body" is child
    /// 0 and "Mesh" is child 1, the index Host.Show reads for visibility; a type that adds children
    /// before these would shift that index.
    /// </summary>
    static T Enemy<T>(string name, GameObject parent, Vector3 position, float facing) where T : Component, new()
    {
        var go = Make(name, parent, position);
        go.layer = EnemyLayer;
        go.transform.rotation = Quaternion.Euler(0, facing, 0);
        Box(go, 1, 2, 1);
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        Make("Body", go, position);
        Make("Mesh", go, position).AddComponent<SkinnedMeshRenderer>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The whole scene is created between Engine.BeginLoad and Engine.Load.
    /// </summary>
    public static Scene Build()
    {
        Engine.BeginLoad();
        var scene = new Scene();
        scene.Create();
        Engine.Load();
        return scene;
    }

    /// <summary>
    /// The managers object is made only after the player, and CreateUI must run before the other
    /// two. CreateUI returns the menu the others fill in, and CreateStory sets gm, which
    /// CreateEscapeRooms uses.
    /// </summary>
    void Create()
    {
        Make("EventSystem", null, Vector3.zero).AddComponent<EventSystem>();
        Make("Listener", null, Vector3.zero).tag = "Listener";
        var mainCamera = Make("MainCamera", null, new Vector3(0, 10, -10));
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraScript>()._type = CAMERA_TYPE.LOOK_AT;

        // The player: child 2 the wall checker, child 3 the torch, child 4 the head.
        player = Make("Player", null, Vector3.zero);
        player.tag = "Player";
        Box(player, 1, 2, 1);
        // The player's animator begins in this state; Host's "play" command can set others by
        // name.
        player.AddComponent<Animator>().state = "Fix Idle 1";
        player.AddComponent<NavMeshAgent>();
        Make("Model", player, Vector3.zero);
        Make("Shadow", player, Vector3.zero);
        Make("WallChecker", player, new Vector3(0, 1.2f, 0));
        var lightHp = Make("LightHp", player, new Vector3(0, 1.5f, 0.5f));
        lightHp.AddComponent<VLB.VolumetricLightBeam>();
        Make("Head", player, new Vector3(0, 1.7f, 0));
        // PlayerScript gets the torch object, whose active flag and beam Host.Show reports.
        player.AddComponent<PlayerScript>().LightHp = lightHp;

        // Made with new GameObject rather than Make, so it sits at the root with no parent; every
        // manager component goes on it.
        var managers = new GameObject("GameManager");
        var ui = CreateUI(managers);
        CreateStory(managers, ui);
        CreateEscapeRooms(managers, ui);
    }

    UIMenuManager CreateUI(GameObject managers)
    {
        canvas = Make("Canvas", null, Vector3.zero);
        var menu = managers.AddComponent<UIMenuManager>();
        // The title screen and its title panel are the only panels that start active.
        menu.UITitleScreen = Panel("UITitleScreen", canvas, true);
        menu.UITitle = Panel("UITitle", menu.UITitleScreen, true);
        Buttons(menu.UITitle, "ButtonTitlePressed", "ButtonFacebookPressed");
        menu.UIEpisode = Panel("UIEpisode", menu.UITitleScreen);
        Buttons(menu.UIEpisode, "ButtonPlayPressed");
        // Starts with "Unlocked" off and "Locked" on.
        menu.buttonMiniGames = Make("ButtonEpisodeEscapeRoom", menu.UIEpisode, Vector3.zero);
        Make("Label", menu.buttonMiniGames, Vector3.zero);
        Make("Unlocked", menu.buttonMiniGames, Vector3.zero, false);
        Make("Locked", menu.buttonMiniGames, Vector3.zero);
        menu.UIEpisodeEscapeRoom = Panel("UIEpisodeEscapeRoom", menu.UITitleScreen);
        Buttons(menu.UIEpisodeEscapeRoom, "ButtonPlayMiniGames", "ButtonPlayMiniGames2", "ButtonPlayMiniGames3", "ButtonPlayMiniGames4", "ButtonPlayMiniGames5", "ButtonBackEpisodeEscapeRoom");
        menu.iconLockMiniGames = new GameObject[5];
        menu.BestTimerEachStage = new Text[5];
        // Indices 0 to 4 hold the objects named 1 to 5.
        for (int i = 0; i < 5; i++)
        {
            menu.iconLockMiniGames[i] = Make("LockRoom" + (i + 1), menu.UIEpisodeEscapeRoom, Vector3.zero);
            menu.BestTimerEachStage[i] = Label("BestTimeRoom" + (i + 1), menu.UIEpisodeEscapeRoom);
        }
        menu.UIPopUpMiniGames = Panel("UIPopUpMiniGames", menu.UITitleScreen);
        menu.UIPopUpMiniGames.AddComponent<Animator>().enabled = false;

        menu.UIHud = Panel("UIHud", canvas);
        Buttons(menu.UIHud, "ButtonSettingPressed", "UILowBattery");
        var uiScript = managers.AddComponent<UIscript>();
        // The attack button starts with sprite index 0 and starts hidden, so Show reports it as
        // hidden until the game shows it.
        uiScript.spriteButtonAttack = new[] { Blank("attack"), Blank("attack off") };
        var attack = Picture("ButtonAttack", menu.UIHud);
        attack.sprite = uiScript.spriteButtonAttack[0];
        attack.gameObject.AddComponent<Button>();
        uiScript.buttonAttack = attack.gameObject;
        attack.gameObject.SetActive(false);
        uiScript.fillAttackButton = Picture("FillAttack", attack.gameObject);
        uiScript.fillAttackButton.fillAmount = 0f;
        uiScript.iconFillInteraction = Picture("IconFillInteraction", menu.UIHud, false).gameObject;
        uiScript.buttonAction = Panel("ButtonAction", menu.UIHud);
        menu.UIinteractionDialog = Panel("UIinteractionDialog", menu.UIHud);
        menu.teksInteractionDialog = Label("Interaction", menu.UIinteractionDialog);
        menu.interactionTeksvalue = new[] { "Key found", "Hammer found", "Matches found", "Nothing here", "Get out" };

        menu.FadeInfadeOut = Make("FadeInfadeOut", canvas, Vector3.zero);
        // This Animator's controller is a function of the animator that names the state: "fade"
        // while isFade is true, "idle" otherwise.
        menu.FadeInfadeOut.AddComponent<Animator>().controller = a => a.GetBool("isFade") ? "fade" : "idle";
        menu.UISetting = Panel("UISetting", canvas);
        Buttons(menu.UISetting, "ButtonExitSettingPressed", "ButtonHomePressed");
        Picture("ButtonMusicOnOff", menu.UISetting);
        Picture("ButtonSfxSettingPressed", menu.UISetting);
        menu.UIJumpScare = Panel("UIJumpScare", canvas);
        menu.UISpriteJumpScare = Picture("JumpScare", menu.UIJumpScare).gameObject;
        menu.UISpriteJumpScare2 = Picture("JumpScare2", menu.UIJumpScare).gameObject;
        menu.spriteJumpScare = new[] { Blank("kunti"), Blank("pocong") };
        menu.UIGameOver = Panel("UIGameOver", canvas);
        Buttons(menu.UIGameOver, "ButtonRevivePressed", "ButtonCancelRevivePressed");
        menu.UIBattery = Panel("UIBattery", canvas);
        Buttons(menu.UIBattery, "ButtonAddBatteryPressed", "ButtonCancelAddBatteryPressed");
        menu.UIExit = Panel("UIExit", canvas);
        Buttons(menu.UIExit, "ButtonExitGamePressed", "ButtonCancelExitGamePressed");
        menu.UITimerMiniGames = Panel("UITimerMiniGames", canvas);
        // The timer text lives on the panel object itself, not on a child label.
        menu.UITimerMiniGames.AddComponent<Text>();
        menu.UIGameOverMiniGames = Panel("UIGameOverMiniGames", canvas);
        Buttons(menu.UIGameOverMiniGames, "ButtonReviveMiniGames", "ButtonExitGamePressed");
        menu.newBestTimer = Label("RunTime", menu.UIGameOverMiniGames);
        menu.currentBestTimer = Label("BestTime", menu.UIGameOverMiniGames);
        menu.UINextMiniGame = Panel("UINextMiniGame", canvas);
        Buttons(menu.UINextMiniGame, "NextStageMiniGames");
        menu.currentTimeNextRoom = Label("RoomTime", menu.UINextMiniGame);
        menu.UICountdownKunti = Panel("UICountdownKunti", canvas);
        menu.UILoadingTips = Panel("UILoadingTips", canvas);
        menu.teksTipsLoading = Label("Tip", menu.UILoadingTips);
        menu.dataTipsLoading = new[] { "Tip 1", "Tip 2", "Tip 3" };
        menu.DamageAnim = Make("DamageAnim", canvas, Vector3.zero).AddComponent<Animator>();
        menu.UIHeadSet = Panel("UIHeadSet", canvas);
        menu.UIIntro = Panel("UIIntro", canvas);
        menu.UIEndingEscapeRoom = Panel("UIEndingEscapeRoom", canvas);
        Buttons(menu.UIEndingEscapeRoom, "ButtonEndingEscapeRoom");
        menu.currentTimeEnding = Label("RunTime", menu.UIEndingEscapeRoom);
        menu.bestTimeEnding = Label("BestTime", menu.UIEndingEscapeRoom);
        menu.UITutorialParent = Panel("UITutorialParent", canvas);
        Buttons(menu.UITutorialParent, "DisableTutorial");
        menu.UITutorial = new GameObject[6];
        // Six tutorial panels, named Tutorial1 to Tutorial6 and all inactive.
        for (int i = 0; i < 6; i++) menu.UITutorial[i] = Panel("Tutorial" + (i + 1), menu.UITutorialParent);
        menu.iconFillhammer = Blank("hammer");

        var dialogs = managers.AddComponent<UIDialogManager>();
        dialogs.UIDialog = Panel("UIDialog", canvas);
        dialogs.teksDialog = Label("Dialog", dialogs.UIDialog);
        Buttons(dialogs.UIDialog, "ButtonCloseDialog");
        var ads = managers.AddComponent<AdsManagerCheck>();
        ads.UIAdsNotReady = Panel("UIAdsNotReady", canvas);
        managers.AddComponent<AdMobController>();
        managers.AddComponent<InMobiInitializer>();
        managers.AddComponent<GameController>();
        managers.AddComponent<Audiomanager>();
        managers.AddComponent<AnalyticsManager>();
        managers.AddComponent<CameraManager>();
        return menu;
    }

    void CreateStory(GameObject managers, UIMenuManager menu)
    {
        // The story root starts inactive, so nothing under it is active in the hierarchy until the
        // game switches it on.
        storyGame = Make("StoryGame", null, Vector3.zero, false);
        menu.StoryGames = storyGame;
        for (int i = 0; i < 6; i++)
        {
            levels[i] = Make("Level" + i, storyGame, LevelPositions[i]);
            // Each level gets a 40x60 ground at its origin. Levels 1 to 5 also get a follow camera
            // zone over it; level 0's zones are made below.
            Ground("Ground", levels[i], LevelPositions[i], 40, 60);
            if (i > 0) CameraZone("LevelCamera", levels[i], LevelPositions[i], new Vector3(40, 2, 60), new Vector3(0, 8, -9), CAMERA_TYPE.FOLLOW);
        }
        GameObject L(int level) => levels[level];
        // At(2, -8, 6) gives (-2, 0, 175) + (-8, 0, 6) = (-10, 0, 181).
        Vector3 At(int level, float x, float z) => LevelPositions[level] + new Vector3(x, 0, z);

        gm = managers.AddComponent<GameManager>();
        gm.player = new MainPlayerClass();
        gm.mainPlayer = player;
        gm.levels = levels;
        gm.startPos = (Vector3[])LevelPositions.Clone();
        // The masks are 256 for ground, 1024 for enemies, and 1 for walls, which is layer 0.
        gm.layerMask = 1 << GroundLayer;
        gm.layerMaskEnemy = 1 << EnemyLayer;
        gm.layerMaskWall = 1;
        gm.idInventoryCollected = new List<int>();
        gm.spriteItems = new[] { Blank("key"), Blank("hammer"), Blank("matches") };
        gm.spriteActions = new Sprite[0];
        gm.radius = 3;
        gm.StoryGame = storyGame;
        gm.SpawnFirstTime = Make("SpawnFirstTime", null, Vector3.zero);
        gm.partikelClickWalk = Make("ClickWalk", null, Vector3.zero).AddComponent<ParticleSystem>();
        gm.partikelClickRun = Make("ClickRun", null, Vector3.zero).AddComponent<ParticleSystem>();
        gm.particleBat = Make("Bats", null, Vector3.zero).AddComponent<ParticleSystem>();
        gm.parentInventory = Make("Inventory", menu.UIHud, Vector3.zero);
        // Four inventory slots, each inactive and holding an Icon and a Count.
        for (int i = 0; i < 4; i++)
        {
            var slot = Make("Slot" + i, gm.parentInventory, Vector3.zero, false);
            Picture("Icon", slot);
            Label("Count", slot);
        }

        // Level 0, outside: the first camera, a second camera zone, the gate that needs the key.
        gm.triggerFirstCam = CameraZone("TriggerFirstCam", L(0), At(0, 0, 0), new Vector3(10, 2, 10), new Vector3(0, 8, -9), CAMERA_TYPE.FOLLOW, first: true).transform.parent.gameObject;
        CameraZone("CameraZone", L(0), At(0, 0, 19), new Vector3(10, 2, 16), new Vector3(0, 30, -14), CAMERA_TYPE.LOOK_AT, disableBeam: true);
        gm.triggerEndCam = CameraZone("TriggerEndCam", L(0), At(0, 0, -25), new Vector3(10, 2, 8), new Vector3(0, 8, -9), CAMERA_TYPE.FOLLOW).transform.parent.gameObject;
        Item("0", L(0), At(0, 4, 6));
        // The gate out of level 0 is locked, and its restart type keeps it locked.
        Prop("Next", L(0), At(0, 0, 25), PROP_TYPE.DOORSCENELOCKED, "ID002-CH001-STG001-N001-T000", PROP_TYPE.DOORSCENELOCKED);
        Ambient("AmbientTrigger", L(0), At(0, -10, 8), AmbientTrigger.AmbientType.AMBIENTSFX, "");
        Ambient("AmbientTrigger (1)", L(0), At(0, 10, 8), AmbientTrigger.AmbientType.AMBIENTSPECIFIC, "AM_HighTens");
        var scare = Ambient("AmbientTrigger (2)", L(0), At(0, -10, -8), AmbientTrigger.AmbientType.JUMPSCARE, "");
        scare.ObjTrigger = Make("ScareFigure", L(0), At(0, -12, -8));
        // The jump-scare figure's animator starts disabled.
        scare.ObjTrigger.AddComponent<Animator>().enabled = false;
        Ambient("AmbientTrigger (5)", L(0), At(0, 10, -8), AmbientTrigger.AmbientType.AMBIENTBAT, "AM_Bats");

        // Level 1, the road.
        Prop("Back", L(1), At(1, 0, -5), PROP_TYPE.DOORSCENE);
        Prop("Next", L(1), At(1, 0, 12), PROP_TYPE.DOORSCENE);

        // Level 2, the house: searching, doors, a battery, the Kunti behind a wall and the Tuyul.
        Prop("Back", L(2), At(2, 0, -5), PROP_TYPE.DOORSCENE);
        Prop("Next", L(2), At(2, 0, 15), PROP_TYPE.DOORSCENE);
        Prop("Search", L(2), At(2, -8, 0), PROP_TYPE.FIND, "Nothing", PROP_TYPE.FIND);
        Prop("Search (1)", L(2), At(2, -8, 6), PROP_TYPE.FIND, "Key", PROP_TYPE.FIND);
        Prop("Search (2)", L(2), At(2, 8, 6), PROP_TYPE.FIND, "Hammer", PROP_TYPE.FIND);
        Prop("Search (3)", L(2), At(2, 8, 0), PROP_TYPE.FIND, "ID005-CH001-STG003-N001-T000", PROP_TYPE.FIND);
        Prop("LockedDoor", L(2), At(2, -14, 10), PROP_TYPE.DOORLOCKED, "ID006-CH001-STG003-N002-T000");
        Prop("kurang", L(2), At(2, 14, 10), PROP_TYPE.DOORINLEVEL);
        Prop("nambah", L(2), At(2, 14, -10), PROP_TYPE.DOORINLEVEL);
        Item("Battery", L(2), At(2, -8, -8), PROP_TYPE.BATTERY);
        Prop("TriggerAuto", L(2), At(2, 4, -12), PROP_TYPE.AUTO, "ID007-CH001-STG003-N002-T001");
        // A 12x3x1 trigger box tagged "Wall", standing between the house and the enemy placed
        // behind it.
        var wall = Make("HouseWall", L(2), At(2, 0, 20));
        wall.tag = "Wall";
        Box(wall, 12, 3, 1);
        // A facing of 180 turns the enemy toward -z, back toward the level's entrance.
        var kunti = Enemy<EnemyScript>("KUNTI", L(2), At(2, 0, 24), 180);
        kunti.myEnemyType = EnemyType.KUNTI;
        var tuyul = Enemy<EnemyScript>("TUYUL", L(2), At(2, -15, 25), 180);
        tuyul.myEnemyType = EnemyType.TUYUL;
        tuyul.parentWayPoint = Make("WayPoints", L(2), At(2, -15, 25));
        // Four waypoints at the corners of a 6x6 square: i = 0 gives (-18, 22), 1 gives (-12, 22),
        // 2 gives (-18, 28) and 3 gives (-12, 28), relative to level 2.
        for (int i = 0; i < 4; i++) Make("Point" + i, tuyul.parentWayPoint, At(2, i % 2 == 0 ? -18 : -12, i < 2 ? 22 : 28));

        // Level 3, below: the door that needs two items and the wall that needs the hammer.
        Prop("Back", L(3), At(3, 0, -5), PROP_TYPE.DOORSCENE);
        Prop("Next", L(3), At(3, 0, 15), PROP_TYPE.DOORSCENELOCKED, "ID008-CH001-STG004-N001-T000", PROP_TYPE.DOORSCENELOCKED);
        Prop("Wall", L(3), At(3, 10, 0), PROP_TYPE.FIND, "ID009-CH001-STG004-N002-T000", PROP_TYPE.FIND);
        var kuntiNangis = Make("KuntiNangis", L(3), At(3, 14, 20));
        Ambient("AmbientTrigger (4)", L(3), At(3, 10, 10), AmbientTrigger.AmbientType.AMBIENTSPECIFIC, "EN_KuntiCry_2");

        // Level 4, the hall.
        Prop("Back", L(4), At(4, 0, -5), PROP_TYPE.DOORSCENE);
        Prop("Next", L(4), At(4, 0, 15), PROP_TYPE.DOORSCENE);
        Prop("Photo", L(4), At(4, 8, 5), PROP_TYPE.AUTO, "ID011-CH001-STG004-N003-T000");
        var chair = Make("Kursi", L(4), At(4, -8, 10));
        Box(chair, 2, 1, 2);

        // Level 5, the boss room: five candles, the spots for the matches and the pocong.
        Prop("Back", L(5), At(5, 0, -5), PROP_TYPE.DOORSCENE);
        var candles = new[] { At(5, -10, 5), At(5, 10, 5), At(5, -10, 20), At(5, 10, 20), At(5, 0, 25) };
        foreach (var c in candles) Candle(L(5), c);
        var spawner = Make("SpawnerMatches", L(5), At(5, 0, 10));
        // Six inactive spots 4 units apart, from x = -12 to 8, each holding a matches item at its
        // own position; the items are not active in the hierarchy until their spot is.
        for (int i = 0; i < 6; i++) Item("2", Make("MatchSpot" + i, spawner, At(5, -12 + i * 4, 12), false), At(5, -12 + i * 4, 12), PROP_TYPE.MATCHES);
        // The spawner starts with an empty list of matches.
        spawner.AddComponent<SpawnerMatches>().matches = new List<GameObject>();
        gm.closeDoorBoss = Make("CloseDoorBoss", L(5), At(5, 0, -8));
        var boss = Enemy<PocongScript>("PocongBoss", L(5), At(5, 0, 30), 180);
        // The conditions are checked in a fixed order: dead, hit, attack, off, then walk. With
        // both isHit and isAttack true, the state is "Pocong Hit".
        boss.GetComponent<Animator>().controller = a => a.GetBool("isDead") ? "Pocong Dead" : a.GetBool("isHit") ? "Pocong Hit"
            : a.GetBool("isAttack") ? "Pocong Attack" : a.GetBool("isOff") ? "Pocong Dissapear" : "Pocong Walk";
        boss.myEnemy = new EnemyClass();
        boss.myEnemyType = EnemyType.BOSS;
        boss.mainPlayer = player;
        boss.fieldOfViewAngle = 90;
        boss.parentStartPosBoss = Make("BossPoints", L(5), At(5, 0, 20));
        // The four boss points sit at the corners (-15, 15), (15, 15), (-15, 28) and (15, 28).
        for (int i = 0; i < 4; i++) Make("Point" + i, boss.parentStartPosBoss, At(5, i % 2 == 0 ? -15 : 15, i < 2 ? 15 : 28));
        // CloseDoor starts off. NextDoor is solid and 40 wide, the ground's width, so it closes
        // the whole floor at z = -3.
        boss.closeDoor = Door("CloseDoor", L(5), At(5, 0, 29), 6, false);
        boss.nextDoor = Door("NextDoor", L(5), At(5, 0, -3), 40);
        boss.autoTrigger = Prop("TriggerAuto (9)", L(5), At(5, 0, 0), PROP_TYPE.AUTO, "ID028-CH001-STG005-N010-T000", active: false).gameObject;
        // On the way out, the jump scare that the boss's death switches on.
        var afterDead = Ambient("AmbientTrigger (3)", L(5), At(5, 0, -3), AmbientTrigger.AmbientType.JUMPSCARE, "");
        afterDead.ObjTrigger = Make("PocongFigure", L(5), At(5, 3, -6));
        afterDead.ObjTrigger.AddComponent<Animator>().enabled = false;
        boss.jumpScareAfterDead = afterDead.gameObject;
        boss.jumpScareAfterDead.SetActive(false);

        var enemies = managers.AddComponent<EnemyManager>();
        // The wandering kunti of the story's hall chase and of the escape rooms.
        var bossKunti = Enemy<KuntiScript>("BossKunti", null, new Vector3(0, 0, -200), 0);
        bossKunti.myEnemyType = EnemyType.KUNTI;
        enemies.bossKunti = bossKunti.gameObject;
        enemies.enemies = new[] { kunti.gameObject, tuyul.gameObject, boss.gameObject, bossKunti.gameObject };
        enemies.candles = new List<GameObject>();
        enemies.bossPocong = boss.gameObject;
        enemies.kuntiNangis = kuntiNangis;
        enemies.obstacleKursi = chair;
        // Only these two get a field of view of 110 here; the boss was given 90 above.
        foreach (var e in new EnemyScript[] { kunti, tuyul })
        {
            e.myEnemy = new EnemyClass();
            e.mainPlayer = player;
            e.fieldOfViewAngle = 110;
        }
    }

    /// <summary>
    /// A 4x2x4 trigger; id is left empty for the types that need no sound id.
    /// </summary>
    static AmbientTrigger Ambient(string name, GameObject parent, Vector3 position, AmbientTrigger.AmbientType type, string id)
    {
        var go = Make(name, parent, position);
        Box(go, 4, 2, 4);
        var trigger = go.AddComponent<AmbientTrigger>();
        trigger.myAmbient = type;
        trigger.IdAmbient = id;
        return trigger;
    }

    void CreateEscapeRooms(GameObject managers, UIMenuManager menu)
    {
        // The escape-room root starts inactive, like the story root.
        miniGames = Make("MiniGames", null, Vector3.zero, false);
        menu.MiniGames = miniGames;
        gm.EscapeRoom = miniGames;
        var rooms = managers.AddComponent<MiniGamesManager>();
        rooms.MiniGames = miniGames;
        rooms.stages = new MiniGamesStruct[50];
        // Every stage's timer starts at StageTimer.
        for (int i = 0; i < 50; i++) rooms.stages[i].timer = StageTimer;
        rooms.timerUI = Picture("TimerFill", menu.UIHud);
        for (int i = 0; i < 50; i++)
        {
            var zone = Stage(i);
            // Stage 0's camera zone becomes the escape rooms' first camera trigger.
            if (i == 0) rooms.triggerFirstCam = zone;
        }
    }

    /// <summary>
    /// One stage: its floor and camera, the spawn point, the "Next" door ahead and the key to it;
    /// the stages that the rules name get their candles, doors, traps and enemies.
    /// </summary>
    GameObject Stage(int n)
    {
        Vector3 origin = StagePosition(n);
        Vector3 At(float x, float z) => origin + new Vector3(x, 0, z);
        // Each stage starts inactive under miniGames.
        var stage = Make("Stage" + n, miniGames, origin, false);
        Ground("Ground", stage, origin, 30, 30);
        var zone = CameraZone("StageCamera", stage, origin, new Vector3(30, 2, 30), new Vector3(0, 10, -10), CAMERA_TYPE.FOLLOW).transform.parent.gameObject;
        var room = stage.AddComponent<MiniGamesClass>();
        room.spawnPoint = Make("SpawnPoint", stage, At(0, -10)).transform;
        // Only odd stages get a kunti spawn point.
        if (n % 2 == 1) room.spawnKuntiPoint = Make("SpawnKunti", stage, At(-10, 10)).transform;

        // Candle stages are 18, 22 and 39. Every other stage except 1, 13 and 49 has a locked Next
        // door, which makes 44 key-door stages.
        bool candles = n == 18 || n == 22 || n == 39;
        bool keyDoor = !candles && n != 1 && n != 13 && n != 49;
        var next = Prop("Next", stage, At(0, 10), keyDoor ? PROP_TYPE.DOORSCENELOCKED : PROP_TYPE.DOORSCENE, keyDoor ? "ID035-CH001-STG006-N000-T000" : "", keyDoor ? PROP_TYPE.DOORSCENELOCKED : PROP_TYPE.UNTAGGED);
        // Key-door stages, plus 13 and 39, get a key. Stages 1, 18, 22 and 49 get none, and stage
        // 13 has a key but an unlocked door.
        PropClass key = keyDoor || n == 13 || n == 39 ? Item("0", stage, At(5, 0)) : null;
        if (candles)
        {
            Item("2", stage, At(-5, -5), PROP_TYPE.MATCHES);
            // Candles stand 5 apart from x = -10 at z = 4: three of them, or five on stage 39.
            for (int i = 0; i < (n == 39 ? 5 : 3); i++) Candle(stage, At(-10 + i * 5, 4));
            // On stage 18 the candle door is Next itself, hidden until later. Stages 22 and 39 get
            // a separate 30-wide solid door at z = 8, in front of Next.
            room.DoorWithCandle = n == 18 ? next.gameObject : Door("CandleDoor", stage, At(0, 8), 30);
            if (n == 18) next.gameObject.SetActive(false);
        }
        if (n == 49)
        {
            // Stage 49 also hides its Next door behind DoorWithCandle, though it has no candles.
            room.DoorWithCandle = next.gameObject;
            next.gameObject.SetActive(false);
        }
        // The last digit of the stage number adds one extra per stage, so stages 2, 12, 22, 32 and
        // 42 all get the case-2 cupboard.
        switch (n % 10)
        {
            case 2:
                var hammerDoor = Prop("Cupboard", stage, At(-8, 0), PROP_TYPE.DOORINLEVEL);
                hammerDoor.HammerMiniGames = true;
                break;
            case 3:
                Prop("Cupboard", stage, At(-8, 0), PROP_TYPE.DOORINLEVEL).KeyMiniGames = true;
                break;
            case 4:
                Prop("Next", stage, At(8, 10), PROP_TYPE.DOORSCENE).JumpScareMiniGame = true;
                break;
            case 5:
                // The only case whose enemy starts moving: it patrols between two points at z = 8
                // and z = -8.
                var patrol = RoomEnemy("Pocong", stage, At(10, 5), EnemyTipeMiniGame.PATROL, EnemyNameMiniGame.ACTIVATOR, true);
                patrol.wayPointParent = Make("WayPoints", stage, At(10, 0));
                Make("Point0", patrol.wayPointParent, At(10, 8));
                Make("Point1", patrol.wayPointParent, At(10, -8));
                break;
            case 6:
                // Stages ending in 6 (6, 16, 26, 36 and 46) are all key-door stages, so key is set
                // here. Picking up the key is tied to a chasing enemy that starts still.
                key.ActivatedEnemyCek = true;
                key.ActivatedEnemyObj = RoomEnemy("Kunti", stage, At(-10, 10), EnemyTipeMiniGame.CHASE, EnemyNameMiniGame.KUNTI, false).gameObject;
                break;
            case 7:
                // A still statue, plus a 6x2x2 activator in front of the spawn that holds a still
                // chasing enemy and a delay of 2.
                RoomEnemy("Statue", stage, At(10, 10), EnemyTipeMiniGame.STATIC, EnemyNameMiniGame.ACTIVATOR, false);
                var activator = Make("ActivatorEnemy", stage, At(0, -2));
                Box(activator, 6, 2, 2);
                var act = activator.AddComponent<ActivatorEnemy>();
                act.enemy = RoomEnemy("Pocong", stage, At(-10, 10), EnemyTipeMiniGame.CHASE, EnemyNameMiniGame.ACTIVATOR, false).gameObject;
                act.DelayValue = 2;
                break;
            case 8:
                Prop("Cupboard", stage, At(-8, 0), PROP_TYPE.DOORINLEVEL).JumpScareMiniGame = true;
                break;
        }
        if (n == 39)
        {
            // Stage 39 ends in 9, so it gets no case above; it gets its own activator, made
            // inactive.
            room.EnemyActive = Make("EnemyActive", stage, At(0, 0), false);
            var act = room.EnemyActive.AddComponent<ActivatorEnemy>();
            act.enemy = RoomEnemy("Pocong", stage, At(10, 10), EnemyTipeMiniGame.CHASE, EnemyNameMiniGame.ACTIVATOR, false).gameObject;
            act.DelayValue = 2;
        }
        if (n == 47)
        {
            // Stage 47 already has the case-7 extras and a key; its key releases a kunti made
            // moving but switched off.
            key.ActivatedEnemyCek = true;
            key.ActivatedEnemyObj = RoomEnemy("Kunti", stage, At(-10, 10), EnemyTipeMiniGame.CHASE, EnemyNameMiniGame.KUNTI, true).gameObject;
            key.ActivatedEnemyObj.SetActive(false);
        }
        return zone;
    }

    /// <summary>
    /// Every room enemy faces 180. The moving flag enables or disables both its NavMeshAgent and
    /// its Animator.
    /// </summary>
    static EnemyMiniGame RoomEnemy(string name, GameObject stage, Vector3 position, EnemyTipeMiniGame type, EnemyNameMiniGame enemyName, bool moving)
    {
        var enemy = Enemy<EnemyMiniGame>(name, stage, position, 180);
        enemy.myTipe = type;
        enemy.myName = enemyName;
        enemy.GetComponent<NavMeshAgent>().enabled = moving;
        enemy.GetComponent<Animator>().enabled = moving;
        return enemy;
    }
}
