/*
 * Drives the player character on every in-game or minigame frame. Movement is handed to
 * GameManager, then the attack cooldown, idle-variation timer and battery-drain damage tick down
 * with Time.deltaTime. Trigger contacts store the touched prop in currentItem and show the action
 * button, and ButtonAction later dispatches on that prop's name and type to doors, walls, candles,
 * searches or pickups. Damage, attack and action paths share GameManager.Instance.isOnAction as a
 * lock, which is held while a coroutine plays an animation and released when it ends or when
 * SetLastPosHitPoint or SetHitpointAnimWhenDie run. Health lives in
 * GameManager.Instance.player.health and is reset through the onRestart subscription made in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Static Instance, playerTransform and headPlayer point at the last player that ran Awake or
/// Start, so only one player should be in a scene at a time.
/// </summary>
public class PlayerScript : MonoBehaviour, Idamageable
{
    /// <summary>
    /// Instance and playerTransform are set in Awake, so other scripts can read them in their own
    /// Start; headPlayer is only assigned in this script's Start.
    /// </summary>
    public static PlayerScript Instance;
    public static Transform playerTransform;
    /// <summary>
    /// Taken from child index 4 of the player hierarchy, so reordering the children changes which
    /// transform this is.
    /// </summary>
    public static Transform headPlayer;

    private NavMeshAgent navPlayer;
    public GameObject currentItem;
    private Animator playerAnim;
    /// <summary>
    /// True from an attack until timeDelayAttack drains to zero; while it is true, DelayAttack
    /// keeps refreshing the cooldown fills.
    /// </summary>
    private bool canDelay;

    /// <summary>
    /// Seconds left on the attack cooldown; ButtonAttack sets it to 5.
    /// </summary>
    private float timeDelayAttack;
    /// <summary>
    /// Countdown between battery-empty damage ticks, restarted at 5 seconds after each tick.
    /// </summary>
    private float timeDelayAutoDamage;
    public bool cekPalu;
    /// <summary>
    /// Drains only while the base idle state plays; taking damage, actions and attacks put it back
    /// to 10.
    /// </summary>
    public float timeDelayIdle;
    public GameObject LightHp;

    private void Awake()
    {
        Instance = this;
        playerTransform = transform;
    }
    void Start()
    {
        // GetChild(4) throws if the player has fewer than five children.
        headPlayer = gameObject.transform.GetChild(4).transform;

        timeDelayAutoDamage = 5f;
        timeDelayIdle = 10f;

        playerAnim = gameObject.GetComponent<Animator>();
        navPlayer = gameObject.GetComponent<NavMeshAgent>();

        // After this, RestartPlayer runs whenever EventManager raises onRestart.
        EventManager.onRestart += RestartPlayer;
    }

    // Update is called once per frame
    void Update()
    {
        // Outside INGAME and MINIGAMES nothing below runs, so the cooldown, idle and battery
        // timers freeze in place.
        if (GameController.CurSCene != GAME_SCENE.INGAME && GameController.CurSCene != GAME_SCENE.MINIGAMES) { return; }

        // Movement runs first, so a tap that resets timeDelayIdle is already visible to
        // DelayIdleAnim in the same frame.
        Movement();

        DelayAttack();

        DelayIdleAnim();

        AutoDamaged();
    }
    
    /// <summary>
    /// Called before health is reduced, so health - value is the health the hit will leave. From 3
    /// with value 1, the result 2 starts breathing and the mid heartbeat; the next hit leaves 1 and
    /// swaps to the high heartbeat. A result of 0, or any other result while the dialog is open,
    /// stops all three. The IsPlaying checks keep a sound that is already playing from being
    /// started again on every hit.
    /// </summary>
    void SoundHeartandBreath(int value)
    {
        if (GameManager.Instance.player.health - value == 2)
        {
            if (!AudioController.IsPlaying("MC_Breath"))
            {
                Audiomanager.PlaySound("MC_Breath", Audiomanager.audioListen.transform);
            }

            if (!AudioController.IsPlaying("MC_HeartMid"))
            {
                Audiomanager.PlaySound("MC_HeartMid", Audiomanager.audioListen.transform);
            }

        }
        else if (GameManager.Instance.player.health - value == 1)
        {
            if (!AudioController.IsPlaying("MC_HeartHigh"))
            {

                // The mid heartbeat is stopped before the high one starts, so only one heartbeat
                // layer plays at a time.
                Audiomanager.StopSound("MC_HeartMid");
                Audiomanager.PlaySound("MC_HeartHigh", Audiomanager.audioListen.transform);
            }

        }
        else if (GameManager.Instance.player.health - value == 0 || UIDialogManager.Instances.UIDialog.activeSelf)
        {
            Audiomanager.StopSound("MC_HeartHigh");
            Audiomanager.StopSound("MC_HeartMid");
            Audiomanager.StopSound("MC_Breath");
        }
    }

    public void TakeDamage(int valueDamage)
    {
        // With a wall behind, root motion is turned off so the hit animation does not move the
        // body; otherwise root motion is turned back on.
        if (GameManager.Instance.CheckWallBehind())
        {
            playerAnim.applyRootMotion = false;
        }
        else if (!GameManager.Instance.CheckWallBehind())
        {
            playerAnim.applyRootMotion = true;
        }

        // The death test uses health before subtracting. With health 1 and damage 1 the result is
        // 0 and the dead branch runs; damage larger than health still subtracts in full, so 1 - 3
        // leaves -2.
        if (GameManager.Instance.player.health - valueDamage <= 0)
        {
            if (UIDialogManager.Instances.UIDialog.activeSelf) { UIDialogManager.Instances.UIDialog.SetActive(false); }

            LightHp.SetActive(false);

            // DelayDamageAnim re-enables the agent only while health is above zero, so after death
            // the agent stays off.
            navPlayer.enabled = false;

            Audiomanager.PlaySound("MC_GameOver", Audiomanager.audioListen.transform);

            playerAnim.SetBool("isDead", true);

            // Disabling the collider stops the dead body from taking part in further collisions
            // and trigger events.
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        timeDelayIdle = 10;
     
        SoundHeartandBreath(valueDamage);

        // hitPoint is a shared static position that many handlers here overwrite before dialogs,
        // animations and sounds.
        GameManager.hitPoint = gameObject.transform.position;
        // The coroutine runs synchronously up to its first yield, before the subtraction below;
        // its health check happens one second later, after health has been reduced.
        StartCoroutine(DelayDamageAnim(playerAnim));
        GameManager.Instance.player.health -= valueDamage;

        UIMenuManager.Instance.DamageAnim.SetTrigger("triggerDamage");
        // The damage overlay receives the health after the subtraction, for example 1 after two
        // hits starting from 3.
        UIMenuManager.Instance.DamageAnim.SetInteger("healthPlayer", GameManager.Instance.player.health);

    }

    /// <summary>
    /// Drains the 5 second cooldown and mirrors its ratio onto the attack button fill. Example: 2
    /// seconds after an attack the timer is 3, so the fill is 0.6. The clamp holds the fill at 0
    /// when the last frame overshoots below zero.
    /// </summary>
    void DelayAttack()
    {
        if (canDelay)
        {
            if (GameManager.Instance.CheckWallBehind())
            {
                playerAnim.applyRootMotion = false;
            }
            else if (!GameManager.Instance.CheckWallBehind())
            {
                playerAnim.applyRootMotion = true;
            }

            timeDelayAttack -= Time.deltaTime;
            UIscript.instance.fillAttackButton.fillAmount = Mathf.Clamp(timeDelayAttack / 5f, 0f, 1f);

            // The interaction icon copies the attack button's fill, so both radials empty
            // together.
            UIscript.instance.iconFillInteraction.GetComponent<Image>().fillAmount = UIscript.instance.fillAttackButton.fillAmount;

            // At zero the button becomes usable again and the icon hides; clearing canDelay stops
            // this block until the next attack.
            if (timeDelayAttack <= 0f)
            {
                UIscript.instance.iconFillInteraction.SetActive(false);
                UIscript.instance.buttonAttack.GetComponent<Button>().interactable = true;
                canDelay = false;
            }
        }


    }
    /// <summary>
    /// While the timer is positive, the player is in "Fix Idle 1", the fade animator is in "idle"
    /// and no dialog is open, the timer drains, idleType is held at 0 and the method returns early.
    /// So the random pick below normally happens on the first frame after the timer reaches zero.
    /// It can also happen earlier, when those state checks fail with half a second or less left.
    /// </summary>
    void DelayIdleAnim()  {
        if (timeDelayIdle > 0)
        {
            if (playerAnim.GetCurrentAnimatorStateInfo(0).IsName("Fix Idle 1"))
            {
                if (UIMenuManager.Instance.FadeInfadeOut.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle") && !UIDialogManager.Instances.UIDialog.activeSelf)
                {
                    timeDelayIdle -= Time.deltaTime;
                    playerAnim.SetInteger("idleType", 0);
                    return;
                }
            }
        }

        if (timeDelayIdle <= 0.5f)
        {
            // The integer overload of Random.Range excludes its upper bound, so idleType becomes
            // 0, 1 or 2.
            playerAnim.SetInteger("idleType", Random.Range(0, 3));
            timeDelayIdle = 10;
        }
    }

    void Movement()
    {
        // The idle timer is passed by reference, so a tap restarts this player's idle countdown.
        GameManager.Instance.GetPoint(playerAnim, ref timeDelayIdle);
        // Both calls take this player's Animator, and MovePlayer also takes the NavMeshAgent, so
        // GameManager drives both the animation and the pathing.
        GameManager.Instance.MovePlayer(navPlayer, playerAnim);
    }

    /// <summary>
    /// Brings a dead or finished player back: health returns to 3, the level to 0, isDead and
    /// cekPalu are cleared, and LightHp is shown again. In minigames the current stage is also
    /// replayed through MoveStage.
    /// </summary>
    void RestartPlayer()
    {
        playerAnim.SetFloat("speedMove", 0f);
        LightHp.SetActive(true);

        cekPalu = false;
        GameManager.Instance.player.health = 3;

        GameManager.Instance.currentLevel = 0;

        playerAnim.SetBool("isDead", false);

        if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {
            MiniGamesManager.instance.MoveStage(MiniGamesManager.instance.currentStage, false);
        }
    }
    void AutoDamaged()  {

        // The battery is rounded to hundredths before the test. 0.004 rounds to 0 and counts as
        // empty, while 0.006 rounds to 1 and does not. While the battery is empty and the player
        // is alive, one damage lands every 5 seconds, so 3 health runs out about 15 seconds after
        // the battery empties.
        if (Mathf.Round(GameManager.Instance.valueBattery * 100f) <= 0 && GameManager.Instance.player.health > 0)  {
            LightHp.SetActive(false);

            if (timeDelayAutoDamage > 0)  {
                // The countdown is not reset when the battery recovers, so a partly drained timer
                // carries over to the next time it empties.
                timeDelayAutoDamage -= Time.deltaTime;
            }
            else if (timeDelayAutoDamage <= 0)  {
                TakeDamage(1);
                timeDelayAutoDamage = 5f;
            }
        }
    }

    private void OnTriggerEnter(Collider col)  {
        // Two kinds of contact are handled: PropClass objects, which count only while
        // canCollidePlayer is set, and AmbientTrigger objects. Layer 9 is excluded from both.
        if (col.gameObject.layer != 9 && col.gameObject.GetComponent<PropClass>() != null && UIMenuManager.Instance.canCollidePlayer)  {
            // Stored even for AUTO props, which are deactivated just below.
            currentItem = col.gameObject;

            // AUTO props start their dialog the moment they are touched and are then deactivated,
            // so each one fires only once.
            if (col.gameObject.GetComponent<PropClass>()._proptype == PROP_TYPE.AUTO) {
                GameManager.hitPoint = gameObject.transform.position;
                UIDialogManager.Instances.AssignDialog(col.gameObject.GetComponent<PropClass>()._dialogId);

                // This one dialog id additionally starts the AM_Mystery sound.
                if (col.gameObject.GetComponent<PropClass>()._dialogId == "ID007-CH001-STG003-N002-T001") { Audiomanager.PlaySound("AM_Mystery", Audiomanager.audioListen.transform); }

                col.gameObject.SetActive(false);
            }

            if (currentItem.name == "Candle") {
                // The button is offered only while the candle's first child is inactive; a candle
                // whose child 0 is active gets no button.
                if (!currentItem.transform.GetChild(0).gameObject.activeSelf) {
                    GameManager.Instance.ActiveButtonAction(true, currentItem.GetComponent<PropClass>()._proptype);
                }
            }
            else if (currentItem.name == "Wall")
            {
                // cekPalu becomes true if any collected id is 1, which is the id a "Hammer" search
                // stores through InsertInventory. With an empty list the loop body never runs, and
                // cekPalu keeps its previous value.
                for (int i = 0; i < GameManager.Instance.idInventoryCollected.Count; i++)
                {
                    if (GameManager.Instance.idInventoryCollected[i] == 1)
                    {
                        cekPalu = true;
                        break;
                    }
                    cekPalu = false;
                }

                if (cekPalu)
                {
                    // Retyping the prop to WALL is what routes it to HitWall in ButtonAction;
                    // without id 1, the button shows the prop's own type instead.
                    col.gameObject.GetComponent<PropClass>()._proptype = PROP_TYPE.WALL;
                    GameManager.Instance.ActiveButtonAction(true, currentItem.GetComponent<PropClass>()._proptype);
                }
                else
                {
                    GameManager.Instance.ActiveButtonAction(true, currentItem.GetComponent<PropClass>()._proptype);
                }
            }
            else {
                GameManager.Instance.ActiveButtonAction(true, currentItem.GetComponent<PropClass>()._proptype);
            }
        }
        else if (col.gameObject.layer != 9 && col.gameObject.GetComponent<AmbientTrigger>() != null)  {
            if (col.gameObject.GetComponent<AmbientTrigger>().myAmbient == AmbientTrigger.AmbientType.AMBIENTSFX) {
                Audiomanager.PlaySound("Ambient_SFX", Audiomanager.audioListen.transform);
            }
            else if (col.gameObject.GetComponent<AmbientTrigger>().myAmbient == AmbientTrigger.AmbientType.AMBIENTSPECIFIC) {
                if (col.gameObject.GetComponent<AmbientTrigger>().IdAmbient == "EN_KuntiCry_2") {
                    // This sound is positioned at EnemyManager's kuntiNangis object rather than at
                    // the listener.
                    Audiomanager.PlaySound(col.gameObject.GetComponent<AmbientTrigger>().IdAmbient, EnemyManager.Instance.kuntiNangis.transform);
                }
                else if (col.gameObject.GetComponent<AmbientTrigger>().IdAmbient == "AM_HighTens") {
                    // Music is stopped immediately before the high-tension cue starts.
                    Audiomanager.StopMusic(0f);
                    Audiomanager.PlaySound("AM_HighTens");
                }
                else if (col.gameObject.GetComponent<AmbientTrigger>().IdAmbient == "AM_Jumpscare") {
                    // Stops the high-tension and water sounds and switches the music to
                    // AM_NormalTens before the cue plays.
                    Audiomanager.StopSound("AM_HighTens");
                    Audiomanager.StopSound("AS_Water");
                    Audiomanager.PlayMusic("AM_NormalTens");

                    GameManager.hitPoint = gameObject.transform.position;
                    Audiomanager.PlaySound(col.gameObject.GetComponent<AmbientTrigger>().IdAmbient, Audiomanager.audioListen.transform);
                }
                else {
                    Audiomanager.PlaySound(col.gameObject.GetComponent<AmbientTrigger>().IdAmbient, Audiomanager.audioListen.transform);
                }
            }
            else if (col.gameObject.GetComponent<AmbientTrigger>().myAmbient == AmbientTrigger.AmbientType.JUMPSCARE)  {
                Audiomanager.PlaySound("AM_Jumpscare", Audiomanager.audioListen.transform);
                col.gameObject.GetComponent<AmbientTrigger>().ObjTrigger.GetComponent<Animator>().enabled = true;

                GameManager.hitPoint = gameObject.transform.position;
            }
            else if (col.gameObject.GetComponent<AmbientTrigger>().myAmbient == AmbientTrigger.AmbientType.AMBIENTBAT) {
                Audiomanager.PlaySound(col.gameObject.GetComponent<AmbientTrigger>().IdAmbient, Audiomanager.audioListen.transform);
                // The bat particles are moved to the previously active camera's position before
                // they play.
                GameManager.Instance.particleBat.transform.position = CameraManager.prevActiveCamera.transform.position;
                GameManager.Instance.particleBat.Play();
            }

            // Every ambient type ends by disabling the trigger's collider, so it cannot fire again
            // while it stays disabled.
            col.GetComponent<BoxCollider>().enabled = false;
            col.gameObject.GetComponent<AmbientTrigger>().StartDelayOn();
        }
    }

    private void OnTriggerExit(Collider col)  {
        // Only leaving the stored prop clears currentItem, so an overlapping prop left behind
        // does not hide the action button.
        if (currentItem != null && col.gameObject == currentItem)
        {
            GameManager.Instance.ActiveButtonAction(false, currentItem.GetComponent<PropClass>()._proptype);
            currentItem = null;
        }
    }


    public void ButtonAction() {
        // Requires no action in progress, a living player and a stored prop. The names "Next" and
        // "Back" are checked first, whatever the prop's type. After that come WALL, CANDLE,
        // DOORINLEVEL, DOORLOCKED and FIND, each only for props without an Ipickable. Any object
        // carrying an Ipickable goes straight to the last branch.
        if (!GameManager.Instance.isOnAction && GameManager.Instance.player.health > 0 && currentItem != null)        {
            // Any accepted press restarts the idle countdown.
            timeDelayIdle = 10;

            if ((currentItem.GetComponent<Ipickable>() == null && (currentItem.name == "Next")) || (currentItem.GetComponent<Ipickable>() == null && (currentItem.name == "Back")))            {
                GameManager.Instance.OpenDoor(currentItem);
                StartCoroutine(DelayActionAnim(playerAnim, false));
            }
            else if (currentItem.GetComponent<Ipickable>() == null && currentItem.GetComponent<PropClass>()._proptype == PROP_TYPE.WALL)
            {
                Audiomanager.PlaySound("IN_Wall", Audiomanager.audioListen.transform);
                // The lock is set before HitWall runs; DelayHitWall then holds it for 4 seconds.
                GameManager.Instance.isOnAction = true;
                GameManager.Instance.HitWall(currentItem);
                // The target uses the player's own height, so LookAt turns the player only around
                // the vertical axis.
                gameObject.transform.LookAt(new Vector3(currentItem.transform.position.x, gameObject.transform.position.y, currentItem.transform.position.z));
                StartCoroutine(DelayHitWall(playerAnim));
            }
            else if (currentItem.GetComponent<Ipickable>() == null && (currentItem.GetComponent<PropClass>()._proptype == PROP_TYPE.CANDLE))
            {

                if (GameManager.Instance.totalMatches > 0)
                {
                    // The candle path of DelayActionAnim does not take the isOnAction lock, so
                    // lighting a candle never blocks other actions.
                    GameManager.Instance.TurnOnOffCandle(currentItem, true, 1.5f, true);
                    StartCoroutine(DelayActionAnim(playerAnim, true));
                }
                else
                {
                    // With no matches the player only turns to the candle and a fixed dialog
                    // plays; nothing is lit.
                    GameManager.hitPoint = gameObject.transform.position;
                    gameObject.transform.LookAt(new Vector3(currentItem.transform.position.x, gameObject.transform.position.y, currentItem.transform.position.z));
                    UIDialogManager.Instances.AssignDialog("ID034-CH001-STG005-N000-T000-lilin");
                }


            }
            else if (currentItem.GetComponent<Ipickable>() == null && (currentItem.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORINLEVEL))
            {
                gameObject.transform.LookAt(new Vector3(currentItem.transform.position.x, gameObject.transform.position.y, currentItem.transform.position.z));
                GameManager.Instance.OpenDoorInLevel(currentItem);
                StartCoroutine(DelayActionAnim(playerAnim, false));
            }
            else if (currentItem.GetComponent<Ipickable>() == null && (currentItem.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORLOCKED))
            {
                Audiomanager.PlaySound("IN_LockedDoor", Audiomanager.audioListen.transform);
                gameObject.transform.LookAt(new Vector3(currentItem.transform.position.x, gameObject.transform.position.y, currentItem.transform.position.z));
                UIDialogManager.Instances.AssignDialog(currentItem.GetComponent<PropClass>()._dialogId);
            }
            else if (currentItem.GetComponent<Ipickable>() == null && currentItem.GetComponent<PropClass>()._proptype == PROP_TYPE.FIND)  {
                GameManager.hitPoint = gameObject.transform.position;
                StartCoroutine(DelayActionAnim(playerAnim, false));
                gameObject.transform.LookAt(new Vector3(currentItem.transform.position.x, gameObject.transform.position.y, currentItem.transform.position.z));
                // _dialogId doubles as a marker here. "Nothing", "Key" and "Hammer" are handled
                // locally, and any other value is shown as a dialog. These three disable the
                // prop's collider and hide the button, so the spot cannot be searched twice;
                // dialog FIND props keep their collider.
                if (currentItem.GetComponent<PropClass>()._dialogId != "Nothing" && currentItem.GetComponent<PropClass>()._dialogId != "Key" && currentItem.GetComponent<PropClass>()._dialogId != "Hammer")
                {
                    UIDialogManager.Instances.AssignDialog(currentItem.GetComponent<PropClass>()._dialogId);
                }
                else if (currentItem.GetComponent<PropClass>()._dialogId == "Nothing") {
                    Audiomanager.PlaySound("SearchingOnGround", Audiomanager.audioListen.transform);
                    UIMenuManager.Instance.StartDialogInteraction(3);
                    currentItem.GetComponent<BoxCollider>().enabled = false;
                    GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                }
                else if (currentItem.GetComponent<PropClass>()._dialogId == "Key")
                {
                    Audiomanager.PlaySound("SearchingOnGround", Audiomanager.audioListen.transform);
                    // Key is stored as inventory id 0, and Hammer below as id 1, the id the Wall
                    // check looks for.
                    GameManager.Instance.InsertInventory(0, currentItem);
                    currentItem.GetComponent<BoxCollider>().enabled = false;
                    GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                }
                else if (currentItem.GetComponent<PropClass>()._dialogId == "Hammer")
                {
                    Audiomanager.PlaySound("SearchingOnGround", Audiomanager.audioListen.transform);
                    GameManager.Instance.InsertInventory(1, currentItem);
                    currentItem.GetComponent<BoxCollider>().enabled = false;
                    GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                }
            }
            else {
                StartCoroutine(DelayActionAnim(playerAnim, false)); GameManager.hitPoint = gameObject.transform.position;
                currentItem.GetComponent<Ipickable>().PickObject();
                // With currentItem cleared, OnTriggerExit from this object no longer reaches the
                // button code.
                currentItem = null;
            }
        }

    }

    public void ButtonAttack() {
        // An attack needs a living player, no action in progress, the button showing
        // spriteButtonAttack[0] and no damage animation. Otherwise the cancel sound plays. If
        // these pass but the battery is at 0, nothing happens at all.
        if (GameManager.Instance.player.health > 0 && !GameManager.Instance.isOnAction && UIscript.instance.buttonAttack.GetComponent<Image>().sprite == UIscript.instance.spriteButtonAttack[0] && !playerAnim.GetBool("isDamage")) {
            if (GameManager.Instance.valueBattery > 0) {
                if (GameManager.Instance.CheckWallBehind())  {
                    playerAnim.applyRootMotion = false;
                }
                else if (!GameManager.Instance.CheckWallBehind())  {
                    playerAnim.applyRootMotion = true;
                }

                UIscript.instance.iconFillInteraction.SetActive(true);
                UIscript.instance.iconFillInteraction.GetComponent<Image>().sprite = UIscript.instance.spriteButtonAttack[0];
                UIscript.instance.iconFillInteraction.GetComponent<Image>().fillAmount = 1f;
                UIscript.instance.fillAttackButton.fillAmount = 1f;

                // The agent stays disabled until SetLastPosHitPoint runs and re-enables it.
                navPlayer.enabled = false;

                // Each attack costs 0.01 battery, so a full 1.0 charge allows roughly a hundred
                // attacks.
                GameManager.Instance.valueBattery -= 0.01f;

                timeDelayIdle = 10;

                GameManager.Instance.AttackEnemy(playerAnim);
                GameManager.hitPoint = gameObject.transform.position;
                navPlayer.velocity = Vector3.zero;
                UIscript.instance.buttonAttack.GetComponent<Button>().interactable = false;
                timeDelayAttack = 5;
                // Arms the 5 second cooldown that DelayAttack drains from the next frame on.
                canDelay = true;

                AnalyticsManager.AttackCount++;
                AnalyticsManager.SendData("AttackCount", AnalyticsManager.AttackCount);
                // The same running count is sent to analytics and saved under the same PlayerPrefs
                // key.
                PlayerPrefs.SetInt("AttackCount", AnalyticsManager.AttackCount);
            }
        }
        else
        {
            Audiomanager.PlaySound("UI_Button_Cancel");
        }
    }
    public void SoundMoveWalk() {
        // Footstep surface by level: 0 plays gravel, 1 to 4 building, 5 wood, and any other level
        // plays nothing; minigames always play building.
        if (GameController.CurSCene == GAME_SCENE.INGAME) {
            if (GameManager.Instance.currentLevel == 0)  {
                Audiomanager.PlaySound("MC_Walk_Gravel", gameObject.transform);
            }
            else if (GameManager.Instance.currentLevel == 1 || GameManager.Instance.currentLevel == 2 || GameManager.Instance.currentLevel == 3 || GameManager.Instance.currentLevel == 4) {
                Audiomanager.PlaySound("MC_Walk_Building", gameObject.transform);
            }
            else if (GameManager.Instance.currentLevel == 5) {
                Audiomanager.PlaySound("MC_Walk_Wood", gameObject.transform);
            }
        }
        else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)  {
            Audiomanager.PlaySound("MC_Walk_Building", gameObject.transform);
        }
    }

    public void SoundMoveRun() {
        // Uses the same level-to-surface mapping as SoundMoveWalk, with run sounds.
        if (GameController.CurSCene == GAME_SCENE.INGAME) {
            if (GameManager.Instance.currentLevel == 0)  {
                Audiomanager.PlaySound("MC_Run_Gravel", gameObject.transform);
            }
            else if (GameManager.Instance.currentLevel == 1 || GameManager.Instance.currentLevel == 2 || GameManager.Instance.currentLevel == 3 || GameManager.Instance.currentLevel == 4) {
                Audiomanager.PlaySound("MC_Run_Building", gameObject.transform);
            }
            else if (GameManager.Instance.currentLevel == 5) {
                Audiomanager.PlaySound("MC_Run_Wood", gameObject.transform);
            }
        }
        else if (GameController.CurSCene == GAME_SCENE.MINIGAMES) {
            Audiomanager.PlaySound("MC_Run_Building", gameObject.transform);
        }
    }
    public void SoundPlayerFall() {
        Audiomanager.PlaySound("MC_BodyFall", Audiomanager.audioListen.transform);
    }


    /// <summary>
    /// The non-candle path holds isOnAction for 1.5 seconds, then clears isOpenDoor and releases
    /// the lock. The candle path only toggles the animation bool and leaves the lock alone.
    /// </summary>
    IEnumerator DelayActionAnim(Animator playerAnim, bool onCandle) {
        if (!onCandle)
        {
            playerAnim.SetBool("isAction", true);
            GameManager.Instance.isOnAction = true;
            yield return new WaitForSeconds(1.5f);

            if (GameManager.Instance.isOpenDoor)
            {
                GameManager.Instance.isOpenDoor = false;
            }

            GameManager.Instance.isOnAction = false;
            playerAnim.SetBool("isAction", false);

        }
        else if (onCandle)
        {
            playerAnim.SetBool("isAction", true);
            yield return new WaitForSeconds(1.5f);
            playerAnim.SetBool("isAction", false);
        }

    }
    /// <summary>
    /// Holds the action lock and the action animation for 4 seconds while the wall is hit.
    /// </summary>
    IEnumerator DelayHitWall(Animator playerAnim)
    {
        GameManager.Instance.isOnAction = true;
        playerAnim.SetBool("isAction", true);
        yield return new WaitForSeconds(4);
        playerAnim.SetBool("isAction", false);
        GameManager.Instance.isOnAction = false;
    }

    /// <summary>
    /// isDamage blocks ButtonAttack while it is set. The agent is off for one second and comes back
    /// only if the player survived, but the lock is released either way.
    /// </summary>
    IEnumerator DelayDamageAnim(Animator playerAnim) {
        playerAnim.SetBool("isDamage", true);
        GameManager.Instance.isOnAction = true;
        navPlayer.enabled = false;

        yield return new WaitForSeconds(1f);

        if (GameManager.Instance.player.health > 0)
        {
            navPlayer.enabled = true;
        }

        GameManager.Instance.isOnAction = false;
        playerAnim.SetBool("isDamage", false);
    }

    /// <summary>
    /// Records the player's position and releases the action lock.
    /// </summary>
    public void SetHitpointAnimWhenDie()
    {
        GameManager.hitPoint = gameObject.transform.position;
        GameManager.Instance.isOnAction = false;
    }
    public void SoundAttackPlayer() {
        if (!UIDialogManager.Instances.UIDialog.activeSelf)
        {
            Audiomanager.PlaySound("IN_Camera", Audiomanager.audioListen.transform);
        }
    }
    /// <summary>
    /// Undoes the setup from ButtonAttack: root motion returns, the agent is enabled again, the
    /// lock is released and isAttack is cleared.
    /// </summary>
    public void SetLastPosHitPoint() {
        GameManager.hitPoint = gameObject.transform.position;
        if (!playerAnim.applyRootMotion)
        {
            playerAnim.applyRootMotion = true;
        }
        navPlayer.enabled = true;
        GameManager.Instance.isOnAction = false;
        playerAnim.SetBool("isAttack", false);
    }

    public void SoundDamagedPlayer() {
        Audiomanager.PlaySound("MC_Hit", Audiomanager.audioListen.transform);
    }

    public void PlayerDead()
    {
        // At level 0 with EnemyManager.pocongDead set, death leads to a fixed dialog and
        // episode-one analytics instead of the death UI. In both cases the action button is hidden
        // afterwards.
        if (GameManager.Instance.currentLevel == 0 && EnemyManager.pocongDead)
        {
            UIDialogManager.Instances.AssignDialog("ID030-CH001-STG005-N000-T000-Ending-Episode-1");
            AnalyticsManager.SendData("Time of StoryMode Episode 1", GameManager.Instance.StoryModePlayedCountTimer);
            AnalyticsManager.ReachEndingEpisode1++;
            AnalyticsManager.SendData("ReachEndingEpisode1", AnalyticsManager.ReachEndingEpisode1);
            PlayerPrefs.SetInt("ReachEndingEpisode1", AnalyticsManager.ReachEndingEpisode1);
        }
        else
        {
            UIMenuManager.Instance.UIPlayerDead();
        }
        GameManager.Instance.ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
    }
}
