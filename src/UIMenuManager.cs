/*
 * Shows and hides the game's menu and overlay panels from one scene-wide singleton. It reacts to
 * GameController scene changes, and its public Button methods are the handlers that request those
 * changes. On each scene change it first hides a shared set of panels and then enables the ones
 * the new scene needs; the StoryGames and MiniGames roots are left untouched for settings, which
 * is how leaving settings knows which mode to return to. Progress and records live in PlayerPrefs:
 * finishing the chapter opens the escape rooms, each room's best time unlocks the next room's
 * button, and tutorial flags make each tutorial show once. Opening settings or the home-exit popup
 * pauses with Time.timeScale = 0, and the paths back set it to 1 again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class UIMenuManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened instance and is null before any
    /// Awake has run.
    /// </summary>
    public static UIMenuManager Instance;

    [Header("UI Menu Manager")]
    public GameObject UITitleScreen; //UI Title
    public GameObject UIEpisode; //UI Episode
    public GameObject UITitle,UIHud,FadeInfadeOut,UISetting,UIJumpScare,UISpriteJumpScare,UISpriteJumpScare2,UIGameOver,UIBattery,UIExit,StoryGames;//title scene
    public GameObject  MiniGames,UITimerMiniGames,UIGameOverMiniGames,UINextMiniGame,UICountdownKunti,UIPopUpMiniGames,UILoadingTips;//mini games
    public Animator DamageAnim;

    public GameObject buttonMiniGames;

    public GameObject UIinteractionDialog;
 
    public Text teksInteractionDialog;
    public Text currentBestTimer,newBestTimer,teksTipsLoading,currentTimeEnding,currentTimeNextRoom,bestTimeEnding;
    /// <summary>
    /// One text per escape room, index 0 for room one. They are filled from the BestTimer1 to
    /// BestTimer5 keys each time the escape room menu opens.
    /// </summary>
    public Text[] BestTimerEachStage;    
    /// <summary>
    /// Indexed by the value passed to UIStartJumpScare; values 0 and 1 also pick the sound that
    /// plays.
    /// </summary>
    public Sprite[] spriteJumpScare;
    public string[] dataTipsLoading;
    /// <summary>
    /// True while the locked-room popup animation runs, so presses within that second do not
    /// restart it.
    /// </summary>
    private bool canPressedMiniGames;
    
    public GameObject UIHeadSet,UIEndingEscapeRoom,UITutorialParent;
    public GameObject[] UITutorial;
    
    public GameObject UIIntro,UIEpisodeEscapeRoom;
    /// <summary>
    /// Lock overlays for the five room buttons. An active overlay blocks the matching
    /// ButtonPlayMiniGames method, and room n+1 is unlocked once room n has a stored best time.
    /// </summary>
    public GameObject[] iconLockMiniGames;

    /// <summary>
    /// Texts for StartDialogInteraction(int); entries 0 to 2 also play the item pickup sound.
    /// </summary>
    public string[] interactionTeksvalue;
    /// <summary>
    /// Starts false and becomes true only after the intro sequence. DelayJumpScare clears it during
    /// a jump scare in level 1 once the pocong is dead.
    /// </summary>
    public bool canCollidePlayer = false;

    /// <summary>
    /// The revive and battery buttons set exactly one of the first three flags to true and the
    /// other two to false just before a rewarded video is requested, so a single flag names the
    /// request in progress.
    /// </summary>
    public static bool deadInGameads;
    public static bool deadMiniGameads;
    public static bool lowBatteryads;
    public static bool nextMiniGameAds;

    public Sprite iconFillhammer;
   

    /// <summary>
    /// Runs before Start, so the title panel is showing and the gameplay, settings, tutorial and
    /// escape-room panels are hidden before the first frame.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    
        UITitleScreen.SetActive(true);
        UIHud.SetActive(false);
        UIEpisode.SetActive(false);
        UITitle.SetActive(true);
        UIHud.SetActive(false);
        UISetting.SetActive(false);
        UIJumpScare.SetActive(false);
        UIGameOver.SetActive(false);       
        UINextMiniGame.SetActive(false);
        UICountdownKunti.SetActive(false);
        StoryGames.SetActive(false);
        MiniGames.SetActive(false);
        UITimerMiniGames.SetActive(false);
        UIExit.SetActive(false);
        UICountdownKunti.SetActive(false);
        UIIntro.SetActive(false);
        UIEpisodeEscapeRoom.SetActive(false);
        UITutorialParent.SetActive(false);
        UIEndingEscapeRoom.SetActive(false);
    }
    void Start()
    {       
        // Starts the headset and intro sequence once; collisions with the player stay off until it
        // finishes.
        StartCoroutine(DelayStartFirstTime());
    }

    // Update is called once per frame
    void Update()
    {
        //used for quit game
        if (Input.GetKeyDown(KeyCode.Escape) && GameController.CurSCene == GAME_SCENE.TITLE_SCENE)
        {
            // Each branch needs Escape pressed this frame in one particular scene, and the else-if
            // chain handles at most one branch per frame. Here, Escape on the title asks to quit
            // through the exit popup.
            GameController.Instance.UpdateScene(GAME_SCENE.EXIT_GAME_SCENE);
        }
        //used for back to home
        else if(Input.GetKeyDown(KeyCode.Escape) && GameController.CurSCene == GAME_SCENE.EPISODE_SCENE)
        {
            // Escape steps back one menu level: from the episode list to the title, and from the
            // escape room list to the episode list.
            GameController.Instance.UpdateScene(GAME_SCENE.TITLE_SCENE);
        }

        else if (Input.GetKeyDown(KeyCode.Escape) && GameController.CurSCene == GAME_SCENE.ESCAPEROOM_SCENE)
        {
            GameController.Instance.UpdateScene(GAME_SCENE.EPISODE_SCENE);
        }

        //used for open setting scene
        else if (Input.GetKeyDown(KeyCode.Escape) && GameController.CurSCene == GAME_SCENE.INGAME && UISetting.activeSelf == false && UIDialogManager.Instances.UIDialog.activeSelf == false && UITutorialParent.activeSelf == false ||
            Input.GetKeyDown(KeyCode.Escape) && GameController.CurSCene == GAME_SCENE.MINIGAMES && UISetting.activeSelf == false && UIDialogManager.Instances.UIDialog.activeSelf == false && UITutorialParent.activeSelf == false)
        {
            // Settings open only when neither the settings panel, a dialog nor a tutorial is on
            // screen. ButtonSettingPressed adds its own check on the fade and the jump scare.
            ButtonSettingPressed();
        }

        //used for close setting scene
        else if (Input.GetKeyDown(KeyCode.Escape) && GameController.CurSCene == GAME_SCENE.SETTINGS && UISetting.activeSelf == true && UIDialogManager.Instances.UIDialog.activeSelf == false && UITutorialParent.activeSelf == false ||
            Input.GetKeyDown(KeyCode.Escape) && GameController.CurSCene == GAME_SCENE.SETTINGS && UISetting.activeSelf == true && UIDialogManager.Instances.UIDialog.activeSelf == false && UITutorialParent.activeSelf == false)
        {
            // Escape while settings are open closes them and returns to whichever mode was
            // running.
            ButtonExitSettingPressed();
        }
    }

    /// <summary>
    /// Panel switching happens only through this event subscription.
    /// </summary>
    private void OnEnable()
    {
        //subscribe to Changed Scene Game Event
        EventManager.onChangeGameSceneEvent += EventManager_onChangeGameSceneEvent;
    }

    /// <summary>
    /// Hides a common set of panels on every scene change and then turns on the ones the new scene
    /// needs, so each case lists only what it shows. UITitleScreen, StoryGames and MiniGames are
    /// not in the common set. SETTINGS and the two exit scenes leave StoryGames and MiniGames as
    /// they were, and ButtonExitSettingPressed reads them to pick the mode to go back to.
    /// </summary>
    private void EventManager_onChangeGameSceneEvent(GAME_SCENE gameScene)
    {
        //used to set condition on active or not interaction dialog
        UIinteractionDialog.SetActive(false);
        UIHud.SetActive(false);
        UIEpisode.SetActive(false);
        UITitle.SetActive(false);
        UISetting.SetActive(false);
        UIExit.SetActive(false);
        UITimerMiniGames.SetActive(false);
        UICountdownKunti.SetActive(false);
        UIPopUpMiniGames.SetActive(false);
        UIIntro.SetActive(false);
        UIEpisodeEscapeRoom.SetActive(false);
        UITutorialParent.SetActive(false);
        UIEndingEscapeRoom.SetActive(false);

        switch (gameScene)
        {
            case GAME_SCENE.TITLE_SCENE:
                StoryGames.SetActive(false);
                MiniGames.SetActive(false);
                UITitleScreen.SetActive(true);
                UITitle.SetActive(true);            
                break;

            case GAME_SCENE.INGAME:
                UITitleScreen.SetActive(false);
                UIHud.SetActive(true);             
                StoryGames.SetActive(true);
                MiniGames.SetActive(false);
                break;

            case GAME_SCENE.EPISODE_SCENE:
                UITitleScreen.SetActive(true);
                UITitle.SetActive(false);
                UIEpisode.SetActive(true);                              
                break;

            case GAME_SCENE.SETTINGS:                
                UITitleScreen.SetActive(false);
                UISetting.SetActive(true);            
                break;

            case GAME_SCENE.EXIT_HOME_SCENE:
                UITitleScreen.SetActive(false);
                UIExit.SetActive(true);                          
                break;

            // Leaves UITitleScreen as it was, so the quit popup appears over the title screen it
            // was opened from.
            case GAME_SCENE.EXIT_GAME_SCENE:                
                UIExit.SetActive(true);
                break;          

            // Differs from INGAME by showing the timer and countdown and by swapping the
            // StoryGames root for MiniGames.
            case GAME_SCENE.MINIGAMES:
                UITitleScreen.SetActive(false);
                UIHud.SetActive(true);
                UITimerMiniGames.SetActive(true);
                UICountdownKunti.SetActive(true);
                StoryGames.SetActive(false);
                MiniGames.SetActive(true);             
                break;

            // Room one is always unlocked. A nonzero best time for room n unlocks room n+1 and is
            // shown formatted; a zero time shows dashes, and room five's time unlocks nothing
            // here. Example: BestTimer1 = 75.5 and BestTimer2 = 0 unlocks rooms one and two and
            // shows 01:15:500 and --:--:--.
            case GAME_SCENE.ESCAPEROOM_SCENE:
                UITitleScreen.SetActive(true);
                UIEpisodeEscapeRoom.SetActive(true);
                
                iconLockMiniGames[0].SetActive(false);
                if (PlayerPrefs.GetFloat("BestTimer1") != 0)
                {
                    iconLockMiniGames[1].SetActive(false);
                    BestTimerEachStage[0].text = FormatTime(PlayerPrefs.GetFloat("BestTimer1"));
                }
                else
                {
                    BestTimerEachStage[0].text = "--:--:--";
                    
                }
                if (PlayerPrefs.GetFloat("BestTimer2") != 0)
                {
                    iconLockMiniGames[2].SetActive(false);
                    BestTimerEachStage[1].text = FormatTime(PlayerPrefs.GetFloat("BestTimer2"));
                }
                else
                {
                    BestTimerEachStage[1].text = "--:--:--";
                    
                }
                if (PlayerPrefs.GetFloat("BestTimer3") != 0)
                {
                    iconLockMiniGames[3].SetActive(false);
                    BestTimerEachStage[2].text = FormatTime(PlayerPrefs.GetFloat("BestTimer3"));
                }
                else
                {
                    BestTimerEachStage[2].text = "--:--:--";
                    
                }
                if (PlayerPrefs.GetFloat("BestTimer4") != 0)
                {
                    iconLockMiniGames[4].SetActive(false);
                    BestTimerEachStage[3].text = FormatTime(PlayerPrefs.GetFloat("BestTimer4"));
                }
                else
                {
                    BestTimerEachStage[3].text = "--:--:--";
                    
                }
                if (PlayerPrefs.GetFloat("BestTimer5") != 0)
                {
                    BestTimerEachStage[4].text = FormatTime(PlayerPrefs.GetFloat("BestTimer5"));
                }
                else
                {
                    BestTimerEachStage[4].text = "--:--:--";
                    
                }

                break;
        }                  
    }

    
    //used for play story mode method when playbutton pressed
    public void ButtonPlayPressed()
    {
        // The story start runs as a coroutine because it waits three seconds for the door
        // sequence. The play count is incremented, reported and saved to PlayerPrefs right away.
        StartCoroutine(DelayPlayStoryMode());
        AnalyticsManager.StoryModePlayedCount ++;
        AnalyticsManager.SendData("StoryModePlayedCount", AnalyticsManager.StoryModePlayedCount);
        PlayerPrefs.SetInt("StoryModePlayedCount", AnalyticsManager.StoryModePlayedCount);
        Audiomanager.PlaySound("UI_Button_Confirm", Audiomanager.audioListen.transform);
    }

    //used for condition when interaction dialog is showed on story mode method
    public void StartDialogInteraction(int index)
    {
        // Switching off first and then on makes the dialog reactivate even when it is already
        // visible, so anything it runs on enable runs again for the new text.
        UIinteractionDialog.SetActive(false);
        UIinteractionDialog.SetActive(true);
        teksInteractionDialog.text = interactionTeksvalue[index];

        if (index == 0 || index == 1 || index == 2)
        {
            Audiomanager.PlaySound("IN_Item", Audiomanager.audioListen.transform);
        }
    }

    /// <summary>
    /// Same reactivation as the index overload, but with text from the caller and no sound.
    /// </summary>
    public void StartDialogInteraction(string text)
    {
        UIinteractionDialog.SetActive(false);
        UIinteractionDialog.SetActive(true);
        teksInteractionDialog.text = text;
    }

    /// <summary>
    /// Shows a tutorial panel only the first time. Indices 0, 2, 3, 4 and 5 map to the keys
    /// Tutorial1, Tutorial3, Tutorial4, Tutorial5 and Tutorial6, each set to 1 once shown. Index 1
    /// is never opened here; DisableTutorial shows it as the second page after index 0. Any other
    /// index, or a flag that is already set, does nothing.
    /// </summary>
    public void StartTutorial(int index)
    {
        //1 adalah index untuk hotspot tombol biru , untuk menutup pintu terlarang
        if (PlayerPrefs.GetInt("Tutorial1") == 0 && index == 0)
        {
            UITutorialParent.SetActive(true);

            GameManager.hitPoint = PlayerScript.playerTransform.position;
            UITutorial[index].SetActive(true);           
            PlayerPrefs.SetInt("Tutorial1", 1);
            
        }

        //2 hotspot untuk bongkar papan
        else if( PlayerPrefs.GetInt("Tutorial3") == 0 && index == 2)
        {
            UITutorialParent.SetActive(true);

            GameManager.hitPoint = PlayerScript.playerTransform.position;
            UITutorial[index].SetActive(true);
            PlayerPrefs.SetInt("Tutorial3", 1);
        }

        //3 hotspot untuk pick up item hammer ,balai desakan dan lemari
        else if (PlayerPrefs.GetInt("Tutorial4") == 0 && index == 3)
        {
            UITutorialParent.SetActive(true);

            GameManager.hitPoint = PlayerScript.playerTransform.position;
            UITutorial[index].SetActive(true);
            PlayerPrefs.SetInt("Tutorial4", 1);
        }

        //4 hotspot untuk didalam lemari
        else if (PlayerPrefs.GetInt("Tutorial5") == 0 && index == 4)
        {
            UITutorialParent.SetActive(true);

            GameManager.hitPoint = PlayerScript.playerTransform.position;
            UITutorial[index].SetActive(true);
            PlayerPrefs.SetInt("Tutorial5", 1);
        }

        //5 hotspot untuk lemari didalam kamar
        else if (PlayerPrefs.GetInt("Tutorial6") == 0 && index == 5)
        {
            UITutorialParent.SetActive(true);

            GameManager.hitPoint = PlayerScript.playerTransform.position;
            UITutorial[index].SetActive(true);
            PlayerPrefs.SetInt("Tutorial6", 1);
        }
    }

    /// <summary>
    /// Advances or closes the tutorial. After tutorial 0, the first call moves to panel 1 and sets
    /// Tutorial2. The next call closes everything, because Tutorial1 and Tutorial2 are then set and
    /// the later flags are still 0. Once any of Tutorial3 to Tutorial6 is set, a call closes
    /// everything unless the page-two step is still pending. With no flags set, nothing changes.
    /// </summary>
    public void DisableTutorial()
    {
        if (PlayerPrefs.GetInt("Tutorial1") == 1 && PlayerPrefs.GetInt("Tutorial2") == 0)
        {          
            UITutorial[0].SetActive(false);
            UITutorial[1].SetActive(true);
            UITutorial[2].SetActive(false);
            UITutorial[3].SetActive(false);
            UITutorial[4].SetActive(false);
            UITutorial[5].SetActive(false);
            PlayerPrefs.SetInt("Tutorial2", 1);
        }
        else if(PlayerPrefs.GetInt("Tutorial2") == 1 && PlayerPrefs.GetInt("Tutorial1") == 1 && PlayerPrefs.GetInt("Tutorial3") == 0 && PlayerPrefs.GetInt("Tutorial4") == 0 && PlayerPrefs.GetInt("Tutorial5") == 0 && PlayerPrefs.GetInt("Tutorial6") == 0)
        {
            UITutorialParent.SetActive(false);
            UITutorial[0].SetActive(false);
            UITutorial[1].SetActive(false);
            UITutorial[2].SetActive(false);
            UITutorial[3].SetActive(false);
            UITutorial[4].SetActive(false);
            UITutorial[5].SetActive(false);
        }
        else if (PlayerPrefs.GetInt("Tutorial3") == 1)
        {
            UITutorialParent.SetActive(false);
            UITutorial[0].SetActive(false);
            UITutorial[1].SetActive(false);
            UITutorial[2].SetActive(false);
            UITutorial[3].SetActive(false);
            UITutorial[4].SetActive(false);
            UITutorial[5].SetActive(false);
        }
        else if (PlayerPrefs.GetInt("Tutorial4") == 1)
        {
            UITutorialParent.SetActive(false);
            UITutorial[0].SetActive(false);
            UITutorial[1].SetActive(false);
            UITutorial[2].SetActive(false);
            UITutorial[3].SetActive(false);
            UITutorial[4].SetActive(false);
            UITutorial[5].SetActive(false);
        }
        else if (PlayerPrefs.GetInt("Tutorial5") == 1)
        {
            UITutorialParent.SetActive(false);
            UITutorial[0].SetActive(false);
            UITutorial[1].SetActive(false);
            UITutorial[2].SetActive(false);
            UITutorial[3].SetActive(false);
            UITutorial[4].SetActive(false);
            UITutorial[5].SetActive(false);
        }
        else if (PlayerPrefs.GetInt("Tutorial6") == 1)
        {
            UITutorialParent.SetActive(false);
            UITutorial[0].SetActive(false);
            UITutorial[1].SetActive(false);
            UITutorial[2].SetActive(false);
            UITutorial[3].SetActive(false);
            UITutorial[4].SetActive(false);
            UITutorial[5].SetActive(false);
        }
    }
    /// <summary>
    /// Escape rooms open only after the story chapter is finished, which DelayAutoToEpisodeScene
    /// records in CHP1Done. Otherwise the locked popup plays with a cancel sound.
    /// </summary>
    public void ButtonEpisodeEscapeRoom()
    {
        if(PlayerPrefs.GetInt("CHP1Done") == 1)
        {
            Audiomanager.PlaySound("UI_Button_Confirm", Audiomanager.audioListen.transform);
            GameController.Instance.UpdateScene(GAME_SCENE.ESCAPEROOM_SCENE);
        }
        else
        {
            StartCoroutine(DelayPopUpMiniGames());
            Audiomanager.PlaySound("UI_Button_Cancel");
        }
      
    }

    /// <summary>
    /// Goes back to the episode list by toggling the two panels directly, without calling
    /// UpdateScene.
    /// </summary>
    public void ButtonBackEpisodeEscapeRoom()
    {
        Audiomanager.PlaySound("UI_Close_Popup");
        UIEpisode.SetActive(true);
        UIEpisodeEscapeRoom.SetActive(false);
    }

    //used for play mini games method when playbutton pressed
    public void ButtonPlayMiniGames()
    {
        // Starts room one at stage 0. Stages run ten per room, so rooms one to five start at 0,
        // 10, 20, 30 and 40 and end at 9, 19, 29, 39 and 49.
        GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);

        AdMobController.Instance.BannerHide();
        // currentStage has to be set here first, because the boss timer and MoveStage below both
        // read it.
        MiniGamesManager.instance.currentStage = 0;

        // The boss is given its disappeared state and the stage's timer as spawn delay while
        // switched off. It is switched back on only after the scene change, so it returns with
        // those values already in place.
        EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().myKuntiState = KuntiState.DISSAPEAR;
        EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelaySpawn = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer; //set timer for kunti
        EnemyManager.Instance.bossKunti.SetActive(false);

        Audiomanager.PlaySound("UI_Button_Confirm", Audiomanager.audioListen.transform);
        GameController.Instance.UpdateScene(GAME_SCENE.MINIGAMES);

        EnemyManager.Instance.bossKunti.SetActive(true);

        // Moves the player into the room of the stage chosen above.
        MiniGamesManager.instance.MoveStage(MiniGamesManager.instance.currentStage, false); //move player to room

        // The escape room intro dialog plays only on the first run ever, tracked by
        // DialogEscapeRoom.
        if (PlayerPrefs.GetInt("DialogEscapeRoom") == 0)
        {
            UIDialogManager.Instances.AssignDialog("ID032-CH001-STG005-N000-T000-EscapeRoom-Intro");
            PlayerPrefs.SetInt("DialogEscapeRoom", 1);
        }

        AnalyticsManager.EscapeRoomPlayedCount++;
        AnalyticsManager.SendData("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
        PlayerPrefs.SetInt("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
    }

    /// <summary>
    /// Opens the game's page in the external browser.
    /// </summary>
    public void ButtonFacebookPressed()
    {
        Audiomanager.PlaySound("UI_Button_Confirm");
        Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
    }

    public void ButtonPlayMiniGames2()
    {
        // Room two can be played only after its lock overlay has been hidden, which the escape
        // room menu does when BestTimer1 is nonzero. The steps then match ButtonPlayMiniGames from
        // stage 10, without the intro dialog.
        if (!iconLockMiniGames[1].activeSelf)
        {
            GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);

            AdMobController.Instance.BannerHide();
            MiniGamesManager.instance.currentStage = 10;

            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().myKuntiState = KuntiState.DISSAPEAR;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelaySpawn = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer; //set timer for kunti
            EnemyManager.Instance.bossKunti.SetActive(false);

            Audiomanager.PlaySound("UI_Button_Confirm");
            GameController.Instance.UpdateScene(GAME_SCENE.MINIGAMES);

            EnemyManager.Instance.bossKunti.SetActive(true);

            MiniGamesManager.instance.MoveStage(MiniGamesManager.instance.currentStage, false); //move player to room
            AnalyticsManager.EscapeRoomPlayedCount++;
            AnalyticsManager.SendData("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
            PlayerPrefs.SetInt("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
        }
        else
        {
            Audiomanager.PlaySound("UI_Button_Cancel");
        }
    }


    //used for play mini games method when playbutton pressed
    public void ButtonPlayMiniGames3()
    {
        // Same as room two, from stage 20, unlocked by BestTimer2.
        if (!iconLockMiniGames[2].activeSelf)
        {
            GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
            AdMobController.Instance.BannerHide();
            MiniGamesManager.instance.currentStage = 20;

            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().myKuntiState = KuntiState.DISSAPEAR;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelaySpawn = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer; //set timer for kunti
            EnemyManager.Instance.bossKunti.SetActive(false);

            Audiomanager.PlaySound("UI_Button_Confirm");
            GameController.Instance.UpdateScene(GAME_SCENE.MINIGAMES);

            EnemyManager.Instance.bossKunti.SetActive(true);

            MiniGamesManager.instance.MoveStage(MiniGamesManager.instance.currentStage, false); //move player to room
            AnalyticsManager.EscapeRoomPlayedCount++;
            AnalyticsManager.SendData("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
            PlayerPrefs.SetInt("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
        }
        else
        {
            Audiomanager.PlaySound("UI_Button_Cancel");
        }
        
    }

    //used for play mini games method when playbutton pressed
    public void ButtonPlayMiniGames4()
    {
        // Same as room two, from stage 30, unlocked by BestTimer3.
        if (!iconLockMiniGames[3].activeSelf)
        {
            GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
            AdMobController.Instance.BannerHide();
            MiniGamesManager.instance.currentStage = 30;

            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().myKuntiState = KuntiState.DISSAPEAR;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelaySpawn = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer; //set timer for kunti
            EnemyManager.Instance.bossKunti.SetActive(false);

            Audiomanager.PlaySound("UI_Button_Confirm");
            GameController.Instance.UpdateScene(GAME_SCENE.MINIGAMES);

            EnemyManager.Instance.bossKunti.SetActive(true);

            MiniGamesManager.instance.MoveStage(MiniGamesManager.instance.currentStage, false); //move player to room
            AnalyticsManager.EscapeRoomPlayedCount++;
            AnalyticsManager.SendData("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
            PlayerPrefs.SetInt("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
        }
        else
        {
            Audiomanager.PlaySound("UI_Button_Cancel");
        }
    }

    public void ButtonPlayMiniGames5()
    {
        // Same as room two, from stage 40, unlocked by BestTimer4.
        if (!iconLockMiniGames[4].activeSelf)
        {
            GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);

            AdMobController.Instance.BannerHide();
            MiniGamesManager.instance.currentStage = 40;

            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().myKuntiState = KuntiState.DISSAPEAR;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelaySpawn = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer; //set timer for kunti
            EnemyManager.Instance.bossKunti.SetActive(false);

            Audiomanager.PlaySound("UI_Button_Confirm");
            GameController.Instance.UpdateScene(GAME_SCENE.MINIGAMES);

            EnemyManager.Instance.bossKunti.SetActive(true);

            MiniGamesManager.instance.MoveStage(MiniGamesManager.instance.currentStage, false); //move player to room
            AnalyticsManager.EscapeRoomPlayedCount++;
            AnalyticsManager.SendData("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
            PlayerPrefs.SetInt("EscapeRoomPlayedCount", AnalyticsManager.EscapeRoomPlayedCount);
        }
        else
        {
            Audiomanager.PlaySound("UI_Button_Cancel");
        }
    }
    /// <summary>
    /// After the chapter is finished, child 1 of the escape room button is shown and child 2 hidden
    /// before the episode list opens. DelayAutoToEpisodeScene makes the same swap.
    /// </summary>
    public void ButtonTitlePressed()
    {
        Audiomanager.PlaySound("UI_Open_Popup");
        if(PlayerPrefs.GetInt("CHP1Done") == 1)
        {
            buttonMiniGames.transform.GetChild(1).gameObject.SetActive(true);
            buttonMiniGames.transform.GetChild(2).gameObject.SetActive(false);
        }
        GameController.Instance.UpdateScene(GAME_SCENE.EPISODE_SCENE);
    }

    //used for open setting scene when setting button in menu pressed
    public void ButtonSettingPressed()
    {
        // Opening is refused while the fade animator's base layer is not in its idle state or a
        // jump scare is on screen.
        if (FadeInfadeOut.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle") && !UIJumpScare.activeSelf)
        {
            Audiomanager.PlaySound("UI_Open_Popup");
            // After the scene change, the game is paused with Time.timeScale = 0. This also holds
            // back coroutines waiting on WaitForSeconds until settings close.
            GameController.Instance.UpdateScene(GAME_SCENE.SETTINGS);
            //pause timescale
            Time.timeScale = 0;
            //pause music when button setting pressed
            Audiomanager.OpenSetting();       
        }     
    }

    //used for back to gameplay scene when exit from setting scene
    public void ButtonExitSettingPressed()
    {
        // Restores Time.timeScale to 1 and resumes audio. It then returns to story or escape room
        // mode, depending on which root the SETTINGS scene left active; with neither active, no
        // scene change is requested.
        Audiomanager.PlaySound("UI_Close_Popup");

        //reset timescale
        Time.timeScale = 1;
        //play music when button exit from setting scene
        Audiomanager.ExitSetting();       
        
        if (StoryGames.activeSelf)
        {
            GameController.Instance.UpdateScene(GAME_SCENE.INGAME);
        }

        else if (MiniGames.activeSelf)
        {
            GameController.Instance.UpdateScene(GAME_SCENE.MINIGAMES);
        }
        // Resyncs the damage overlay animator with the player's current health through the
        // healthPlayer parameter and the triggerPause trigger.
        DamageAnim.SetInteger("healthPlayer", GameManager.Instance.player.health);    
        DamageAnim.SetTrigger("triggerPause");

    }

    public void ButtonSfxSettingPressed()
    {
        // The switch sound plays only when the SFX category is at full volume after the toggle, so
        // turning effects off makes no click.
        Audiomanager.SfxOnOff();       
        if (AudioController.GetCategoryVolume("SFX") == 1f)
        {
            Audiomanager.PlaySound("IN_Switch_OnOff", Audiomanager.audioListen.transform);
        }
    }

    public void ButtonMusicOnOff()
    {
        // The click plays on every toggle, on or off.
        Audiomanager.MusicOnOff();
        Audiomanager.PlaySound("IN_Switch_OnOff", Audiomanager.audioListen.transform);
       

    }

    /// <summary>
    /// Requests a revive video for story mode, marked by deadInGameads.
    /// </summary>
    public void ButtonRevivePressed()
    {
        deadInGameads = true;
        deadMiniGameads = false;
        lowBatteryads = false;
        AdsManagerCheck.Instance.ShowVideoRewarded();
    }

    /// <summary>
    /// Declines the revive. It clears the three ad flags, resets the story timer, restarts and
    /// returns to the title with the player's NavMeshAgent off; the menu music starts one second
    /// later. ButtonExitGamePressed and ButtonEndingEscapeRoom use the same reset sequence.
    /// </summary>
    public void ButtonCancelRevivePressed()
    {
        deadInGameads = false;
        deadMiniGameads = false;
        lowBatteryads = false;
        AdMobController.Instance.BannerShow();

        GameManager.Instance.StoryModePlayedCountTimer = 0;

        Audiomanager.StopMusic();
        Time.timeScale = 1;

        GameManager.Instance.ButtonRestart();
        GameController.Instance.UpdateScene(GAME_SCENE.TITLE_SCENE);
        Audiomanager.ExitSetting();
        PlayerScript.playerTransform.gameObject.GetComponent<NavMeshAgent>().enabled = false;

        StartCoroutine(DelayMainMenuMusic());
        
    }
    /// <summary>
    /// Requests a revive video for the escape rooms, marked by deadMiniGameads.
    /// </summary>
    public void ButtonReviveMiniGames()
    {
        deadMiniGameads = true;
        deadInGameads = false;
        lowBatteryads = false;
        AdsManagerCheck.Instance.ShowVideoRewarded();
    }

    /// <summary>
    /// Requests a video for extra battery, marked by lowBatteryads.
    /// </summary>
    public void ButtonAddBatteryPressed()
    {
        Audiomanager.PlaySound("UI_Button_Confirm");
        deadMiniGameads = false;
        deadInGameads = false;
        lowBatteryads = true;
        AdsManagerCheck.Instance.ShowVideoRewarded();
    }

    /// <summary>
    /// Declines extra battery. It closes the popup, returns to INGAME (which shows the HUD again)
    /// and resyncs the damage overlay with the player's health.
    /// </summary>
    public void ButtonCancelAddBatteryPressed()
    {
        lowBatteryads = false;
        Audiomanager.PlaySound("UI_Button_Cancel");
        GameManager.hitPoint = PlayerScript.playerTransform.position;
        UIBattery.SetActive(false);
        GameController.Instance.UpdateScene(GAME_SCENE.INGAME);
        DamageAnim.SetInteger("healthPlayer", GameManager.Instance.player.health);     
        DamageAnim.SetTrigger("triggerPause");
    }

    //used for exit scene button pressed when gameplay is appeared
    public void ButtonHomePressed()
    {        
        Audiomanager.PlaySound("UI_Open_Popup");
        // Pauses before the exit popup. Cancelling goes back to SETTINGS with time still paused,
        // while confirming sets it back to 1.
        Time.timeScale = 0;
        GameController.Instance.UpdateScene(GAME_SCENE.EXIT_HOME_SCENE);
    }

    //used for exit game button pressed when pop up exit scene is appeared
    public void ButtonExitGamePressed()
    {
        // Handles the confirm button of the exit popup. Branch order matters: the story and escape
        // room branches exclude EXIT_GAME_SCENE, so confirming from the title quit popup reaches
        // Application.Quit, and a story game takes precedence when both roots are active.
        Audiomanager.PlaySound("UI_Button_Confirm");
        UIscript.instance.buttonAction.SetActive(false);
        AdMobController.Instance.BannerShow();

        if (GameManager.Instance.StoryGame.activeSelf && GameController.CurSCene != GAME_SCENE.EXIT_GAME_SCENE)
        {
            GameManager.Instance.StoryModePlayedCountTimer = 0;
            Audiomanager.StopMusic();
            Time.timeScale = 1;

            GameManager.Instance.ButtonRestart();
            GameController.Instance.UpdateScene(GAME_SCENE.TITLE_SCENE);
            Audiomanager.ExitSetting();
            PlayerScript.playerTransform.gameObject.GetComponent<NavMeshAgent>().enabled = false;

            StartCoroutine(DelayMainMenuMusic());
        }

        else if (GameManager.Instance.EscapeRoom.activeSelf && GameController.CurSCene != GAME_SCENE.EXIT_GAME_SCENE)
        {
            // Hides every stage under the escape room root so none stays active on the next run.
            for (int i = 0; i < MiniGamesManager.instance.MiniGames.transform.childCount; i++)
            {
                MiniGamesManager.instance.MiniGames.transform.GetChild(i).gameObject.SetActive(false);
            }
           
            // Reports the play count held by MiniGamesManager before its best timer and stage are
            // reset.
            AnalyticsManager.SendData("EscapeRoomPlayedCount", MiniGamesManager.instance.EscapeRoomPlayedCount);
            MiniGamesManager.instance.bestTimer = 0;
            // With currentStage at 0, a new run starts from room one unless a ButtonPlayMiniGames
            // method sets another stage.
            MiniGamesManager.instance.currentStage = 0;
            UIGameOverMiniGames.SetActive(false);
            Audiomanager.StopMusic();
            Time.timeScale = 1;

            GameManager.Instance.ButtonRestart();
            GameController.Instance.UpdateScene(GAME_SCENE.TITLE_SCENE);
            Audiomanager.ExitSetting();
            PlayerScript.playerTransform.gameObject.GetComponent<NavMeshAgent>().enabled = false;

            StartCoroutine(DelayMainMenuMusic());
        }
        else if (GameController.CurSCene == GAME_SCENE.EXIT_GAME_SCENE)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Leaves the ending screen. The current stage's object is hidden under both this manager's
    /// MiniGames panel and MiniGamesManager's root before currentStage is reset to 0, since the
    /// reset would lose which child to hide. It then returns to the escape room menu, which
    /// re-reads the best times and so shows any new record and unlock.
    /// </summary>
    public void ButtonEndingEscapeRoom()
    {
        MiniGames.transform.GetChild(MiniGamesManager.instance.currentStage).gameObject.SetActive(false);
        AdMobController.Instance.BannerShow();
        MiniGamesManager.instance.MiniGames.transform.GetChild(MiniGamesManager.instance.currentStage).gameObject.SetActive(false);
        UIEndingEscapeRoom.SetActive(false);
        MiniGamesManager.instance.bestTimer = 0;
        MiniGamesManager.instance.currentStage = 0;
        UIGameOverMiniGames.SetActive(false);
        Audiomanager.StopMusic();
        Time.timeScale = 1;

        GameManager.Instance.ButtonRestart();
        GameController.Instance.UpdateScene(GAME_SCENE.ESCAPEROOM_SCENE);
        Audiomanager.ExitSetting();
        PlayerScript.playerTransform.gameObject.GetComponent<NavMeshAgent>().enabled = false;


        StartCoroutine(DelayMainMenuMusic());
    }

    public void AutoToMainMenu()
    {
        // Entry point for the end of the chapter; the coroutine plays the first jump scare and
        // then leaves story mode.
        StartCoroutine(DelayAutoToEpisodeScene());
    }

    /// <summary>
    /// Shows the ending panel. For the last stage of a room (9, 19, 29, 39 or 49), it also shows
    /// the run time and updates that room's best time; any other stage only shows the panel.
    /// </summary>
    public void EndingEscapeRoom()
    {
        UIEndingEscapeRoom.SetActive(true);
        if (MiniGamesManager.instance.currentStage == 9)
        {
            currentTimeEnding.text = FormatTime(MiniGamesManager.instance.bestTimer);

            // The stored best is replaced only when the run time is strictly lower; an equal time
            // keeps the old record.
            if (MiniGamesManager.instance.bestTimer < PlayerPrefs.GetFloat("BestTimer1"))
            {
                PlayerPrefs.SetFloat("BestTimer1", MiniGamesManager.instance.bestTimer);
            }
            // A stored 0 means no record yet, so the first finished run is always saved. Example:
            // stored 0 and run 83.2 saves 83.2 here; stored 90 and run 83.2 saves 83.2 through the
            // check above; stored 80 keeps 80.
            if (PlayerPrefs.GetFloat("BestTimer1") == 0)
            {
                PlayerPrefs.SetFloat("BestTimer1", MiniGamesManager.instance.bestTimer);
            }
            // The displayed best is re-read from PlayerPrefs, so it shows any value just saved.
            bestTimeEnding.text = FormatTime(PlayerPrefs.GetFloat("BestTimer1"));

            // The finish count is kept in memory, reported, and saved under the same key.
            AnalyticsManager.ReachEndingEscapeRoom1Count++;
            AnalyticsManager.SendData("ReachEndingEscapeRoom1Count", AnalyticsManager.ReachEndingEscapeRoom1Count);
            PlayerPrefs.SetInt("ReachEndingEscapeRoom1Count", AnalyticsManager.ReachEndingEscapeRoom1Count);
        }        
        else if (MiniGamesManager.instance.currentStage == 19)
        {
            currentTimeEnding.text = FormatTime(MiniGamesManager.instance.bestTimer);

            // Same record rules as room one, using BestTimer2.
            if (MiniGamesManager.instance.bestTimer < PlayerPrefs.GetFloat("BestTimer2"))
            {
                PlayerPrefs.SetFloat("BestTimer2", MiniGamesManager.instance.bestTimer);
            }
            if (PlayerPrefs.GetFloat("BestTimer2") == 0)
            {
                PlayerPrefs.SetFloat("BestTimer2", MiniGamesManager.instance.bestTimer);
            }
            bestTimeEnding.text = FormatTime(PlayerPrefs.GetFloat("BestTimer2"));

            AnalyticsManager.ReachEndingEscapeRoom2Count++;
            AnalyticsManager.SendData("ReachEndingEscapeRoom2Count", AnalyticsManager.ReachEndingEscapeRoom2Count);
            PlayerPrefs.SetInt("ReachEndingEscapeRoom2Count", AnalyticsManager.ReachEndingEscapeRoom2Count);
        }       
        else if (MiniGamesManager.instance.currentStage == 29)
        {
            currentTimeEnding.text = FormatTime(MiniGamesManager.instance.bestTimer);

            // Same record rules as room one, using BestTimer3.
            if (MiniGamesManager.instance.bestTimer < PlayerPrefs.GetFloat("BestTimer3"))
            {
                PlayerPrefs.SetFloat("BestTimer3", MiniGamesManager.instance.bestTimer);
            }
            if (PlayerPrefs.GetFloat("BestTimer3") == 0)
            {
                PlayerPrefs.SetFloat("BestTimer3", MiniGamesManager.instance.bestTimer);
            }
            bestTimeEnding.text = FormatTime(PlayerPrefs.GetFloat("BestTimer3"));

            AnalyticsManager.ReachEndingEscapeRoom3Count++;
            AnalyticsManager.SendData("ReachEndingEscapeRoom3Count", AnalyticsManager.ReachEndingEscapeRoom3Count);
            PlayerPrefs.SetInt("ReachEndingEscapeRoom3Count", AnalyticsManager.ReachEndingEscapeRoom3Count);
        }      
        else if (MiniGamesManager.instance.currentStage == 39)
        {
            currentTimeEnding.text = FormatTime(MiniGamesManager.instance.bestTimer);

            // Same record rules as room one, using BestTimer4.
            if (MiniGamesManager.instance.bestTimer < PlayerPrefs.GetFloat("BestTimer4"))
            {
                PlayerPrefs.SetFloat("BestTimer4", MiniGamesManager.instance.bestTimer);
            }
            if (PlayerPrefs.GetFloat("BestTimer4") == 0)
            {
                PlayerPrefs.SetFloat("BestTimer4", MiniGamesManager.instance.bestTimer);
            }
            bestTimeEnding.text = FormatTime(PlayerPrefs.GetFloat("BestTimer4"));

            AnalyticsManager.ReachEndingEscapeRoom4Count++;
            AnalyticsManager.SendData("ReachEndingEscapeRoom4Count", AnalyticsManager.ReachEndingEscapeRoom4Count);
            PlayerPrefs.SetInt("ReachEndingEscapeRoom4Count", AnalyticsManager.ReachEndingEscapeRoom4Count);
        }
        else if (MiniGamesManager.instance.currentStage == 49)
        {
            currentTimeEnding.text = FormatTime(MiniGamesManager.instance.bestTimer);

            // Same record rules as room one, using BestTimer5.
            if (MiniGamesManager.instance.bestTimer < PlayerPrefs.GetFloat("BestTimer5"))
            {
                PlayerPrefs.SetFloat("BestTimer5", MiniGamesManager.instance.bestTimer);
            }
            if (PlayerPrefs.GetFloat("BestTimer5") == 0)
            {
                PlayerPrefs.SetFloat("BestTimer5", MiniGamesManager.instance.bestTimer);
            }
            bestTimeEnding.text = FormatTime(PlayerPrefs.GetFloat("BestTimer5"));
            
            AnalyticsManager.ReachEndingEscapeRoom5Count++;
            AnalyticsManager.SendData("ReachEndingEscapeRoom5Count", AnalyticsManager.ReachEndingEscapeRoom5Count);
            PlayerPrefs.SetInt("ReachEndingEscapeRoom5Count", AnalyticsManager.ReachEndingEscapeRoom5Count);
        }
    }

    /// <summary>
    /// Waits one second of scaled time before the menu music. Each caller sets Time.timeScale to 1
    /// before starting it, so the wait does not stall.
    /// </summary>
    private IEnumerator DelayMainMenuMusic()
    {
        yield return new WaitForSeconds(1);
        Audiomanager.PlayMusic("AM_NormalTens");
    }

    /// <summary>
    /// Shows jump scare 0 and waits two seconds. It then records chapter completion in CHP1Done,
    /// which opens the escape room menu, and resets to the episode list.
    /// </summary>
    IEnumerator DelayAutoToEpisodeScene()
    {
        UIStartJumpScare(0);
        yield return new WaitForSeconds(2);
        AdMobController.Instance.BannerShow();
        PlayerPrefs.SetInt("CHP1Done", 1);
        Audiomanager.StopMusic();
        Time.timeScale = 1;

        GameManager.Instance.ButtonRestart();
        GameController.Instance.UpdateScene(GAME_SCENE.EPISODE_SCENE);
        Audiomanager.ExitSetting();
        PlayerScript.playerTransform.gameObject.GetComponent<NavMeshAgent>().enabled = false;

        StartCoroutine(DelayMainMenuMusic());
        EnemyManager.Instance.bossKunti.SetActive(false);

        // On the first completion only, swaps the escape room button's children and plays the menu
        // intro dialog, tracked by IntroEscapeRoom.
        if (PlayerPrefs.GetInt("IntroEscapeRoom") == 0)
        {
            buttonMiniGames.transform.GetChild(1).gameObject.SetActive(true);
            buttonMiniGames.transform.GetChild(2).gameObject.SetActive(false);
            UIDialogManager.Instances.AssignDialog("ID031-CH001-STG005-N000-T000-EscapeRoom-IntroMenu");
            PlayerPrefs.SetInt("IntroEscapeRoom", 1);
        }
       
    }

    /// <summary>
    /// Only one popup runs at a time: the flag stays true for the one second the animator runs, and
    /// presses in that time start a coroutine that does nothing. Play with normalized time 0
    /// restarts the clip from its beginning. Disabling the animator afterwards leaves the popup in
    /// whatever pose the clip reached.
    /// </summary>
    IEnumerator DelayPopUpMiniGames()
    {
        if (canPressedMiniGames == false)
        {
            UIPopUpMiniGames.SetActive(true);
            canPressedMiniGames = true;
            UIPopUpMiniGames.GetComponent<Animator>().Play("PopupSecretMode", -1, 0);
            UIPopUpMiniGames.GetComponent<Animator>().enabled = true;
            yield return new WaitForSeconds(1);
            UIPopUpMiniGames.GetComponent<Animator>().enabled = false;
            canPressedMiniGames = false;
            
        }
    }

    /// <summary>
    /// From the home-exit popup, returns to SETTINGS with time still paused as it was there. From
    /// the quit popup, it resumes time and returns to the title.
    /// </summary>
    public void ButtonCancelExitGamePressed()
    {
        Audiomanager.PlaySound("UI_Button_Cancel");
        if (GameController.CurSCene == GAME_SCENE.EXIT_HOME_SCENE)
        {
            GameController.Instance.UpdateScene(GAME_SCENE.SETTINGS);
        }
        else if (GameController.CurSCene == GAME_SCENE.EXIT_GAME_SCENE)
        {
            Time.timeScale = 1;
            GameController.Instance.UpdateScene(GAME_SCENE.TITLE_SCENE);
        }      
    }

    //used for player dead condition (open animation number pop up deadscene then appear)
    public void UIPlayerDead()
    {
        // Ads are requested first, before either game-over panel shows.
        AdsManagerCheck.Instance.RequestAllAds();

        // Story deaths show the revive panel and count toward story and total deaths. Deaths in
        // any scene other than INGAME and MINIGAMES show nothing.
        if (GameController.CurSCene == GAME_SCENE.INGAME)
        {
            UIGameOver.SetActive(true);
            AnalyticsManager.DeadCountStoryMode++;          
            AnalyticsManager.SendData("DeadCountStoryMode", AnalyticsManager.DeadCountStoryMode);            
            PlayerPrefs.SetInt("DeadCountStoryMode", AnalyticsManager.DeadCountStoryMode);

            
            AnalyticsManager.DeadCountTotal++;
            AnalyticsManager.SendData("DeadCountTotal", AnalyticsManager.DeadCountTotal);           
            PlayerPrefs.SetInt("DeadCountTotal", AnalyticsManager.DeadCountTotal);
        }


        else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {
            Audiomanager.StopMusic();
            Audiomanager.PlaySound("Mission_Failed", Audiomanager.audioListen.transform);

            UIGameOverMiniGames.SetActive(true);

            AnalyticsManager.DeadCountEscapeRoom++;
            // Reported per stage, not per room: stage 12 sends DeadByRoom 13.
            AnalyticsManager.SendData("DeadByRoom " + (MiniGamesManager.instance.currentStage + 1),1);
            AnalyticsManager.SendData("DeadCountEscapeRoom", AnalyticsManager.DeadCountEscapeRoom);
            PlayerPrefs.SetInt("DeadCountEscapeRoom", AnalyticsManager.DeadCountEscapeRoom);

            AnalyticsManager.DeadCountTotal++;
            AnalyticsManager.SendData("DeadCountTotal", AnalyticsManager.DeadCountTotal);
            PlayerPrefs.SetInt("DeadCountTotal", AnalyticsManager.DeadCountTotal);

            // The run time so far is shown beside the room's stored best.
            newBestTimer.text = FormatTime(MiniGamesManager.instance.bestTimer);
            // The room's best time is kept under BestTimer1 ... BestTimer5, ten stages a room.
            string bestTimerRoom = "BestTimer" + (MiniGamesManager.instance.currentStage / 10 + 1);
            if (PlayerPrefs.GetFloat(bestTimerRoom) == 0)
            {
                PlayerPrefs.SetFloat(bestTimerRoom, 0);
            }
            // Example: stage 23 gives 23 / 10 + 1 = 3 with integer division, so BestTimer3 is
            // shown; a room without a record shows 00:00:000.
            currentBestTimer.text = FormatTime(PlayerPrefs.GetFloat(bestTimerRoom));
        }
    }

    /// <summary>
    /// Both jump scare images get the same sprite. Values 0 and 1 also pick a sound, and other
    /// values play silently; the value must be a valid index into spriteJumpScare.
    /// </summary>
    public void UIStartJumpScare(int value)
    {
        UISpriteJumpScare.GetComponent<Image>().sprite = spriteJumpScare[value];
        UISpriteJumpScare2.GetComponent<Image>().sprite = spriteJumpScare[value];

        if(value == 0)
        {
            Audiomanager.PlaySound("AM_Jumpscare_Kunti", Audiomanager.audioListen.transform);
        }
        else if(value == 1)
        {
            Audiomanager.PlaySound("AM_Jumpscare_Pocong", Audiomanager.audioListen.transform);
        }
       
        StartCoroutine(DelayJumpScare());
    }

    /// <summary>
    /// Requests ads, stops the player by setting NavMeshAgent speed to 0, and replaces the title
    /// screen with the battery popup.
    /// </summary>
    public void UILowBattery()
    {
        AdsManagerCheck.Instance.RequestAllAds();

        Audiomanager.PlaySound("IN_Battery_Notif", Audiomanager.audioListen.transform);
        PlayerScript.playerTransform.gameObject.GetComponent<NavMeshAgent>().speed = 0;
        UITitleScreen.SetActive(false);
        UIBattery.SetActive(true);
    }

    /// <summary>
    /// In level 1, after the pocong is dead, player collisions are off for the two seconds the jump
    /// scare panel stays up. The wait uses scaled time, so the panel stays longer while time is
    /// paused.
    /// </summary>
    private IEnumerator DelayJumpScare()
    {
        if(GameManager.Instance.currentLevel == 1 && EnemyManager.pocongDead)
        {
            canCollidePlayer = false;
        }
        UIJumpScare.SetActive(true);

        yield return new WaitForSeconds(2);
        if (GameManager.Instance.currentLevel == 1 && EnemyManager.pocongDead)
        {
            canCollidePlayer = true;
        }
        UIJumpScare.SetActive(false);
    }

    /// <summary>
    /// Runs once from Start: two seconds of headset notice, then three seconds of intro. After
    /// that, player collisions are enabled and the menu music starts.
    /// </summary>
    IEnumerator DelayStartFirstTime()
    {
        UIHeadSet.SetActive(true);
        yield return new WaitForSeconds(2);
        UIHeadSet.SetActive(false);
        UIIntro.SetActive(true);
        yield return new WaitForSeconds(3);
        UIIntro.SetActive(false);
        canCollidePlayer = true;
        Audiomanager.PlayMusic("AM_NormalTens");
    }

    /// <summary>
    /// Starts story mode. Every child of the story root is active while the three-second door sound
    /// plays, and afterwards all but child 0 are hidden. The boss gets a five-second spawn delay
    /// and is switched off; the first trigger's camera is enabled and recorded as the previous
    /// active camera; the INGAME scene, music and opening dialog then start.
    /// </summary>
    IEnumerator DelayPlayStoryMode()
    {
        AdMobController.Instance.BannerHide();
        GameManager.Instance.StoryGame.SetActive(true);
        for (int i = 0; i < GameManager.Instance.StoryGame.transform.childCount; i++)
        {          
            GameManager.Instance.StoryGame.transform.GetChild(i).gameObject.SetActive(true);           
        }

        StartCoroutine(GameManager.Instance.DelayOpenSoundDoorScene(3));
        yield return new WaitForSeconds(3);
        for (int i = 0; i < GameManager.Instance.StoryGame.transform.childCount; i++)
        {
            if (i != 0)
            {
                GameManager.Instance.StoryGame.transform.GetChild(i).gameObject.SetActive(false);
            }            
        }

        GameManager.Instance.closeDoorBoss.SetActive(false);

        EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelaySpawn = 5; //set timer for kunti
        GameManager.Instance.triggerFirstCam.transform.GetChild(0).gameObject.GetComponent<Camera>().enabled = true;
        GameManager.Instance.triggerEndCam.SetActive(false);

        EnemyManager.Instance.bossKunti.SetActive(false);


        GameController.Instance.UpdateScene(GAME_SCENE.INGAME);

        Audiomanager.PlayMusic("AM_NightOutside");

        UIDialogManager.Instances.AssignDialog("ID001-CH001-STG001-N000-T001");//dialog zahwa,irfan dan juang

        CameraManager.prevActiveCamera = GameManager.Instance.triggerFirstCam.transform.GetChild(0).gameObject.GetComponent<Camera>();

    }

    /// <summary>
    /// Formats seconds as minutes:seconds:milliseconds. Example: 125.4567 gives intTime 125,
    /// minutes 2 and seconds 5, and fraction 125456.7 % 1000 = 456.7, which the 000 format rounds
    /// to 457, so the result is 02:05:457.
    /// </summary>
    public string FormatTime(float bestTimer)
    {
        int intTime = (int)bestTimer;
        int minutes = intTime / 60;
        int seconds = intTime % 60;
        float fraction = (bestTimer * 1000);
        fraction = (fraction % 1000);
        return string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, fraction);
    }
}
