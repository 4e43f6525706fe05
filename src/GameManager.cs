/*
 * Turns screen clicks into NavMeshAgent destinations for the player, aims attacks at the nearest
 * reachable enemy, fills UI inventory slots from picked-up item ids, and moves the player between
 * level objects when doors are used, in both the story scene and minigame stages. Clicks write the
 * static hitPoint and start a click timer in GetPoint; MovePlayer then feeds hitPoint to the agent
 * each call until it arrives. Door and candle actions and level transitions also overwrite
 * hitPoint with the player's position to stop walking. Slot i under parentInventory shows entry i
 * of idInventoryCollected, so every change to that list is followed by re-showing the slots in
 * list order. Level transitions disable the agent, wait one second behind a fade, teleport, then
 * re-enable it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; Awake assigns it, so the getter returns the first GameManager
    /// that has woken.
    /// </summary>
    static GameManager _instance;
    /// <summary>
    /// Movement and health values; GetPoint sets speed to 3.5 for walking or 7.5 for running, and
    /// MovePlayer copies it to the agent.
    /// </summary>
    public MainPlayerClass player;
    /// <summary>
    /// Filled by the click raycast; TurnOnOffCandle also overwrites its point with the player's
    /// position.
    /// </summary>
    RaycastHit hit;
    /// <summary>
    /// Shared result for all of the wall checks; each check overwrites it.
    /// </summary>
    RaycastHit hitWall;
    /// <summary>
    /// Result of the forward attack raycast in DelayAttackAnim.
    /// </summary>
    RaycastHit hitEnemy;
    private Ray ray;    
    /// <summary>
    /// distanceRay caps the click ray length, 100 units after Awake; delayValue counts seconds
    /// since the last accepted click and grows only while startDelay is true.
    /// </summary>
    public float distanceRay, delayValue;
    /// <summary>
    /// hitPoint is the agent's destination. It is static, so any script can redirect the player by
    /// writing it.
    /// </summary>
    public static Vector3 hitPoint, currentHit;
    /// <summary>
    /// Set by an accepted click and cleared by MovePlayer once the agent is within 0.5 units of its
    /// target; while set, Update advances delayValue.
    /// </summary>
    bool startDelay;

    /// <summary>
    /// Matches stack size: each matches pickup adds 5 and each finished candle action subtracts 1.
    /// </summary>
    public int totalMatches;
    /// <summary>
    /// Parent of the inventory slots; child 0 of a slot holds the item Image and child 1 holds the
    /// counter Text.
    /// </summary>
    public GameObject parentInventory;

    public LayerMask layerMask, layerMaskEnemy, layerMaskWall;
    /// <summary>
    /// levels and startPos are both indexed by currentLevel. TransisiLevel shows one level and puts
    /// the player at startPos of that level.
    /// </summary>
    public GameObject[] levels;
    public Vector3[] startPos;
    /// <summary>
    /// Rebuilt on each AttackEnemy call, with one entry per enemy in EnemyManager.
    /// </summary>
    float[] distanceToEnemy;
    /// <summary>
    /// spriteItems is indexed by item id, so every id added to idInventoryCollected needs a sprite
    /// at that index.
    /// </summary>
    public Sprite[] spriteItems, spriteActions;
    public GameObject mainPlayer;
    /// <summary>
    /// Index into levels and startPos. OpenDoor changes it right after starting the transition
    /// coroutine.
    /// </summary>
    public int currentLevel;
    /// <summary>
    /// Third child of mainPlayer. AttackEnemy aims it at a target so CheckWall can cast toward that
    /// target without turning the player.
    /// </summary>
    GameObject checkerWall;
    /// <summary>
    /// runningTurnOn is set when a candle action starts, and a new click clears it; the delayed
    /// candle coroutine lights only if it is still set. isExistMatches tells whether a matches slot
    /// is already shown.
    /// </summary>
    bool runningTurnOn, isExistMatches;

    [Header("setting panel open door")]

    public bool isOnAction;
    /// <summary>
    /// Item ids in pickup order. The matches stack is found by id 2, and ids 0 and 1 are what
    /// OpenDoor checks to let the player through doors.
    /// </summary>
    public List<int> idInventoryCollected;

    /// <summary>
    /// Door that Update keeps rotating while isOpenDoor is true; both are set by OpenDoorInLevel.
    /// </summary>
    GameObject currentDoor;
    public bool isOpenDoor;

    /// <summary>
    /// Reset to 1 in Awake, on restart and on revive.
    /// </summary>
    public float valueBattery;

    public GameObject triggerFirstCam, triggerEndCam, SpawnFirstTime;

    public ParticleSystem partikelClickRun, partikelClickWalk, particleBat;

    /// <summary>
    /// One-shot flag that keeps the chase setup in TransisiLevel from running twice; DelayRestart
    /// clears it.
    /// </summary>
    public bool jumpScareKuntiHall;


    public GameObject closeDoorBoss;

    public GameObject StoryGame;

    public GameObject EscapeRoom;

    /// <summary>
    /// Distance used by RandomNavmeshLocation for both the offset from the player and the NavMesh
    /// search.
    /// </summary>
    public float radius;
    /// <summary>
    /// Scratch vector for RandomNavmeshLocation. It is a field, so it keeps its last value between
    /// calls.
    /// </summary>
    Vector3 randomDirection;
    [Header("AnalyticTimer")]
    public float StoryModePlayedCountTimer;

    public static GameManager Instance
    {
        // If no instance exists yet, this creates a GameObject and adds the component. It relies
        // on that component's Awake running during AddComponent and setting _instance before the
        // return.
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("GameManager");
                go.AddComponent<GameManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Default walking speed and full health, matching the values that GetPoint and DelayRevive
        // restore.
        player.speed = 3.5f;
        player.health = 3;
        distanceRay = 100;
        // Sets the singleton here rather than in Start, so other scripts' Start methods can
        // already reach Instance.
        _instance = this;
        // Depends on the player's child order: index 2 must be the wall-check object.
        checkerWall = mainPlayer.transform.GetChild(2).gameObject;
        valueBattery = 1;
    }

    void Start()
    {
        // Passes the player object to the same EnemyManager registration used for lit candles.
        EnemyManager.Instance.AddCandleOn(mainPlayer.gameObject);
        // Without this, the static hitPoint starts at Vector3.zero and MovePlayer would send the
        // player to the world origin.
        hitPoint = mainPlayer.transform.position;
        
    }

    // Update is called once per frame
    void Update()
    {
        // Outside the in-game and minigame scenes, the click timer, door rotation and story timer
        // all pause.
        if (GameController.CurSCene != GAME_SCENE.INGAME && GameController.CurSCene != GAME_SCENE.MINIGAMES) return;

         // Advances the click timer that GetPoint uses to tell a quick second click from a slow
         // one.
         if (startDelay) DelayClick();
        // Called every frame until the door reaches its angle, because RotateDoor moves only a
        // fraction of the way each frame.
        if (isOpenDoor) RotateDoor(currentDoor);
        if (StoryGame.activeSelf){
            StoryModePlayedCountTimer += Time.deltaTime;
        }
    }

  

    /// <summary>
    /// Handles one mouse press: picks walk or run, restarts the click timer and sets hitPoint from
    /// a raycast. A second click within 0.5 s while still moving runs. Example: click, then click
    /// again 0.3 s later; delayValue is 0.3 and startDelay is true, so speed becomes 7.5. At 0.8 s
    /// it stays 3.5. timeDelayIdle goes back to the caller through ref.
    /// </summary>
    public void GetPoint(Animator playerAnim, ref float timeDelayIdle)
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Ignores clicks during an action, while a dialog is open, or once health is zero or
            // below.
            if (!isOnAction && !UIDialogManager.Instances.UIDialog.activeSelf && !(player.health <= 0))
            {
                // Clicks count only while the fade animator's first layer is in its "idle" state
                // and none of the listed overlays is open.
                if (UIMenuManager.Instance.FadeInfadeOut.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle") && !UIMenuManager.Instance.UIJumpScare.activeSelf && (!UIMenuManager.Instance.UINextMiniGame.activeSelf) && (!UIMenuManager.Instance.UITutorialParent.activeSelf) && (!UIMenuManager.Instance.UIEndingEscapeRoom.activeSelf) && (!UIMenuManager.Instance.UIBattery.activeSelf))
                {
                    // A selected UI object means the press belongs to the UI, so the player does
                    // not move.
                    if (EventSystem.current.currentSelectedGameObject) return;

                    // Speed is reset to walking first, so a click at exactly 0.5 s, or the first
                    // click, falls through to 3.5.
                    player.speed = 3.5f;
                    // Written back through ref so the caller restarts its idle countdown at 10.
                    timeDelayIdle = 10;
                    if (delayValue < 0.5f && startDelay) player.speed = 7.5f;
                    else if (delayValue > 0.5f && startDelay) player.speed = 3.5f;

                    playerAnim.SetFloat("speedMove", player.speed);

                    

                    // The timer is restarted only after speed is chosen, so the next click
                    // measures from this one.
                    startDelay = true;
                    delayValue = 0;

                    // Level transitions and NextStageMiniGames turn the agent off; the next
                    // accepted click turns it back on.
                    if (!mainPlayer.GetComponent<NavMeshAgent>().enabled)
                    {
                        mainPlayer.GetComponent<NavMeshAgent>().enabled = true;
                    }
                    // Casts through CameraManager.prevActiveCamera and hits only colliders on
                    // layerMask within distanceRay. On a miss, hitPoint keeps its old value but
                    // speed and the timer still change.
                    ray = CameraManager.prevActiveCamera.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(ray, out hit, distanceRay, layerMask))
                    {
                        hitPoint = hit.point;
                        // Lifts the point 0.1 above the hit surface for the click particle; the
                        // same lifted point becomes the agent destination.
                        hitPoint.y = hitPoint.y + 0.1f;
                        // Exact float comparisons hold here because speed was just set to one of
                        // these two literals.
                        if (player.speed == 3.5f)
                        {
                            partikelClickWalk.transform.position = hitPoint;
                            partikelClickWalk.Play();
                        }
                        else if (player.speed == 7.5f)
                        {
                            partikelClickRun.transform.position = hitPoint;
                            partikelClickRun.Play();
                        }

                        // A click during a candle action cancels it: clearing runningTurnOn makes
                        // DelayTurnOnOffCandle skip lighting.
                        if (runningTurnOn)
                        {
                            runningTurnOn = false;
                            playerAnim.SetBool("isAction", false);
                        }
                    }
                }
            }
        }
    }
#region attackEnemy

    /// <summary>
    /// Picks the closest active enemy and aims checkerWall at it. If a "Wall"-tagged collider
    /// blocks that line, it takes the next closest enemy instead, then turns the player toward the
    /// chosen one and starts the delayed attack. Example: distances [4, 100, 7] pick index 0; if a
    /// wall blocks it, the list becomes [100, 100, 7] and index 2 is chosen. Only the first
    /// candidate is wall-checked.
    /// </summary>
    public void AttackEnemy(Animator playerAnim)
    {
        distanceToEnemy = new float[EnemyManager.Instance.enemies.Length];
        for (int i = 0; i < EnemyManager.Instance.enemies.Length; i++)
        {
            if (EnemyManager.Instance.enemies[i].activeSelf)
            {
                // Only active enemies get a real distance; inactive ones get 100 so they lose to
                // any enemy closer than 100 units.
                distanceToEnemy[i] = Vector3.Distance(mainPlayer.transform.position, EnemyManager.Instance.enemies[i].transform.position);
            }
            else if (!EnemyManager.Instance.enemies[i].activeSelf)
            {
                distanceToEnemy[i] = 100;
            }

        }
        // IndexOf returns the first index holding the minimum, so on a tie the lower enemy index
        // wins.
        int nearestEnemy = Array.IndexOf(distanceToEnemy, Mathf.Min(distanceToEnemy));
        // Turns checkerWall, not the player, so CheckWall can cast from it toward the enemy
        // without moving the player.
        checkerWall.transform.LookAt(EnemyManager.Instance.enemies[nearestEnemy].transform);
        if (CheckWall())
        {
            // Renaming marks the blocked enemy, so the recompute loop can find and exclude it.
            EnemyManager.Instance.enemies[nearestEnemy].gameObject.name = "Checked";
            for (int j = 0; j < EnemyManager.Instance.enemies.Length; j++)
            {
                if (EnemyManager.Instance.enemies[j].name == "Checked")
                {
                    distanceToEnemy[j] = 100;
                    // Restores the name from the enemy's EnemyScript type, so every enemy that can
                    // be marked needs an EnemyScript.
                    EnemyManager.Instance.enemies[j].gameObject.name = EnemyManager.Instance.enemies[j].GetComponent<EnemyScript>().myEnemyType.ToString();
                }
                else if (EnemyManager.Instance.enemies[j].activeSelf)
                {
                    distanceToEnemy[j] = Vector3.Distance(mainPlayer.transform.position, EnemyManager.Instance.enemies[j].transform.position);
                }
                else if (!EnemyManager.Instance.enemies[j].activeSelf)
                {
                    distanceToEnemy[j] = 100;
                }              
            }
            nearestEnemy = Array.IndexOf(distanceToEnemy, Mathf.Min(distanceToEnemy));
        }
        // Turns the player only around the vertical axis by keeping its own y. The turn happens if
        // any enemy's renderer is enabled, not only the chosen one's.
        if(CekEnemyExist()) mainPlayer.transform.LookAt(new Vector3(EnemyManager.Instance.enemies[nearestEnemy].transform.position.x, mainPlayer.transform.position.y, EnemyManager.Instance.enemies[nearestEnemy].transform.position.z));
        // Damage is applied in the coroutine after a short delay, along the facing set here.
        StartCoroutine(DelayAttackAnim(playerAnim));
    }

     /// <summary>
     /// Returns true if any enemy's child 1 has an enabled SkinnedMeshRenderer. activeSelf is not
     /// checked, so enemies that are inactive but have an enabled renderer count.
     /// </summary>
     public bool CekEnemyExist()
    {
        for (int i = 0; i < EnemyManager.Instance.enemies.Length; i++)
        {
            if (EnemyManager.Instance.enemies[i].transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled) return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Run repeatedly. While the player's agent is enabled and no path is being computed, it
    /// re-sends hitPoint and the current speed; on arrival within 0.5 units it clears startDelay
    /// and sets speed 0. While a path is pending, hitPoint is replaced by a nearby NavMesh point.
    /// The animator's speedMove follows the agent speed, so 0 marks arrival.
    /// </summary>
    public void MovePlayer(NavMeshAgent navPlayer, Animator playerAnim)
    {
        // Checks mainPlayer's agent but drives navPlayer, so the two are expected to be the same
        // agent.
        if (mainPlayer.GetComponent<NavMeshAgent>().enabled)
        {
            if (!navPlayer.pathPending)
            {
                navPlayer.destination = hitPoint;
                navPlayer.speed = player.speed;

                if (navPlayer.remainingDistance < 0.5f)
                {
                    // Stops the click timer, so a click after arrival is treated as a fresh walk
                    // rather than a run.
                    startDelay = false;
                    navPlayer.speed = 0;
                }
            }
            else if (navPlayer.pathPending)
            {
                // Swapping the target while the path is still pending gives the agent a close
                // point the next call can send.
                hitPoint = RandomNavmeshLocation(radius);
            }
            playerAnim.SetFloat("speedMove", navPlayer.speed);
        }
    }

    /// <summary>
    /// Returns a NavMesh point about radius units ahead of the player if hitPoint lies within 60
    /// degrees of its forward direction, or behind it if more than 60. At exactly 60 degrees, the
    /// previous randomDirection is reused. Example: player at the origin facing +z, hitPoint
    /// (1,0,5), radius 2: angle ≈ 11°, so it samples near (0,0,2).
    /// </summary>
    public Vector3 RandomNavmeshLocation(float radius)
    {
        var dir = hitPoint - mainPlayer.transform.position;
        var angle = Vector3.Angle(dir, mainPlayer.transform.forward);
        if (angle < 60)
        {
            randomDirection = mainPlayer.transform.forward * radius;
        }
        else if (angle > 60)
        {
            randomDirection = -mainPlayer.transform.forward * radius;
        }

        // Turns the offset into a world position around the player.
        randomDirection += mainPlayer.transform.position;
        NavMeshHit hit;
        Vector3 finalPosition = Vector3.zero;

        // Searches within radius using area mask 1, which is NavMesh area index 0 only.
        if (NavMesh.SamplePosition(randomDirection, out hit, radius, 1))
        {
            finalPosition = hit.position;
        }
        // If no NavMesh point is found, Vector3.zero is returned and MovePlayer stores it in
        // hitPoint.
        return finalPosition;
    }

    /// <summary>
    /// Runs once per frame from Update while startDelay is set, so delayValue is elapsed seconds.
    /// </summary>
    void DelayClick()
    {
        delayValue += Time.deltaTime;
    }

    /// <summary>
    /// Casts 10 units along checkerWall's forward against all layers and reports only whether the
    /// first collider hit is tagged "Wall". A wall beyond 10 units, or behind another collider,
    /// gives false.
    /// </summary>
    bool CheckWall()
    {
        if (Physics.Raycast(checkerWall.transform.position, checkerWall.transform.forward, out hitWall, 10f))
        {
            if (hitWall.collider.tag == "Wall") return true;
        }
        return false;
    }

    /// <summary>
    /// Same 10-unit "Wall" test, cast from the player's own position along its forward.
    /// </summary>
    public bool CheckWallFrontBoss()
    {
        if (Physics.Raycast(mainPlayer.transform.position, mainPlayer.transform.forward, out hitWall, 10f))
        {
            if (hitWall.collider.tag == "Wall")
            { return true; }
        }
        return false;
    }

    /// <summary>
    /// Same 10-unit "Wall" test, cast backward from the player's position.
    /// </summary>
    public bool CheckWallBehindBoss()
    {
        if (Physics.Raycast(mainPlayer.transform.position, -mainPlayer.transform.forward, out hitWall, 10f))
        {
            if (hitWall.collider.tag == "Wall")
            { return true; }
        }
        return false;
    }

    /// <summary>
    /// Sweeps a sphere of radius 1 for 1 unit behind the player, starting at checkerWall's
    /// position. It is true when the first hit collider is on layer 0, Unity's Default layer.
    /// </summary>
    public bool CheckWallBehind()
    {
        if (Physics.SphereCast(checkerWall.transform.position, 1, -mainPlayer.transform.forward, out hitWall, 1))
        {
            if (hitWall.collider.gameObject.layer == 0) return true;
        }
        return false;
    }
    /// <summary>
    /// Adds a picked-up item to the next free slot, whose index is the list count before adding.
    /// Matches are handled as one stacked entry with id 2: the first pickup creates its slot, and
    /// later pickups only add 5 to totalMatches and refresh the "Nx" label. Other items each take a
    /// slot and open the dialog with their id.
    /// </summary>
    public void InsertInventory(int id, GameObject currentGo)
    {
        if (currentGo.GetComponent<PropClass>()._proptype == PROP_TYPE.MATCHES)
        {
            if (!isExistMatches)
            {
                // The first matches pickup goes to a non-empty inventory.
                if (idInventoryCollected.Count > 0)
                {
                    // The id is added before the search, so the loop finds the new matches slot at
                    // the end of the list. Example: [0] becomes [0,2], child 1 is shown and
                    // labelled "5x".
                    idInventoryCollected.Add(id);

                    // The slot is found by the value 2, not by the id passed in, so a matches prop
                    // must be given id 2 for its slot to appear here.
                    for (int i = 0; i < idInventoryCollected.Count; i++)
                    {
                        if (idInventoryCollected[i] == 2)
                        {
                            UIMenuManager.Instance.StartDialogInteraction(2);
                            isExistMatches = true;
                            parentInventory.transform.GetChild(i).gameObject.SetActive(true);
                            parentInventory.transform.GetChild(i).transform.GetChild(0).gameObject.GetComponent<Image>().sprite = spriteItems[id];
                            // Each matches pickup is worth five; DelayTurnOnOffCandle spends them
                            // one at a time.
                            totalMatches = totalMatches + 5; // Matchstick
                            parentInventory.transform.GetChild(i).transform.GetChild(1).gameObject.GetComponent<Text>().text = totalMatches + "x";
                            break;
                        }
                    }
                }
                else
                {
                    UIMenuManager.Instance.StartDialogInteraction(2);
                    isExistMatches = true;
                    // With an empty inventory the slot index is 0. The id is added only after the
                    // UI is filled, so Count still points at the free slot.
                    parentInventory.transform.GetChild(idInventoryCollected.Count).gameObject.SetActive(true);
                    parentInventory.transform.GetChild(idInventoryCollected.Count).transform.GetChild(0).gameObject.GetComponent<Image>().sprite = spriteItems[id];
                    totalMatches = totalMatches + 5; // Matchstick 
                    parentInventory.transform.GetChild(idInventoryCollected.Count).transform.GetChild(1).gameObject.GetComponent<Text>().text = totalMatches + "x";
                    idInventoryCollected.Add(id);
                }
            }
            else if (isExistMatches)
            {
                // Matches slot already exists: find it by id 2 and just raise the count and label.
                for (int i = 0; i < idInventoryCollected.Count; i++)
                {
                    if (idInventoryCollected[i] == 2)
                    {
                        UIMenuManager.Instance.StartDialogInteraction(2);
                        totalMatches = totalMatches + 5; // Matchstick 
                        parentInventory.transform.GetChild(i).transform.GetChild(1).gameObject.GetComponent<Text>().text = totalMatches + "x";
                        break;
                    }
                }
            }
        }
        else
        {
            // Slot index equals the current count, so parentInventory needs at least as many
            // children as items that can be held at once.
            parentInventory.transform.GetChild(idInventoryCollected.Count).gameObject.SetActive(true);
            parentInventory.transform.GetChild(idInventoryCollected.Count).transform.GetChild(0).gameObject.GetComponent<Image>().sprite = spriteItems[id];
            idInventoryCollected.Add(id);
            // The dialog shown is selected by the item id.
            UIMenuManager.Instance.StartDialogInteraction(id);

            // In minigames a pickup can wake an enemy linked through PropClass; every stage except
            // 47 enables its agent and animator.
            if (GameController.CurSCene == GAME_SCENE.MINIGAMES && currentGo.GetComponent<PropClass>().ActivatedEnemyCek && MiniGamesManager.instance.currentStage != 47)
            {
                currentGo.GetComponent<PropClass>().ActivatedEnemyObj.GetComponent<NavMeshAgent>().enabled = true;
                currentGo.GetComponent<PropClass>().ActivatedEnemyObj.GetComponent<Animator>().enabled = true;
            }
            else if (GameController.CurSCene == GAME_SCENE.MINIGAMES && currentGo.GetComponent<PropClass>().ActivatedEnemyCek && MiniGamesManager.instance.currentStage == 47)
            {
                // At stage 47 the linked enemy object itself is switched on instead.
                currentGo.GetComponent<PropClass>().ActivatedEnemyObj.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Story scene: faces the door, saves the current position as this level's return point, then
    /// acts by which level object is active and by the door's name, "Next" or "Back". Minigames:
    /// faces the door and resolves the stage exit from the inventory and the door's PropClass
    /// flags. Each transition starts TransisiLevel and a fade together, then moves currentLevel by
    /// one.
    /// </summary>
    public void OpenDoor(GameObject Door)
    {
        if (GameController.CurSCene == GAME_SCENE.INGAME)
        {
            if (currentLevel == 0 && EnemyManager.pocongDead)
            {
                // With currentLevel 0 and pocongDead set, the player looks toward the negated door
                // position instead of the door.
                mainPlayer.transform.LookAt(-new Vector3(Door.transform.position.x, mainPlayer.transform.position.y, Door.transform.position.z));
            }
            else mainPlayer.transform.LookAt(new Vector3(Door.transform.position.x, mainPlayer.transform.position.y, Door.transform.position.z));

            // TransisiLevel puts the player at startPos of the level it enters, so saving here
            // brings the player back to this door when they return.
            SetStartPos(currentLevel, mainPlayer.transform.position);

            #region mainMenu
            if (levels[0].activeSelf)
            {
                if (Door.name == "Next")
                {

                    // The first entry equal to 0 or 1, in list order, decides the outcome. Entries
                    // with other ids are skipped, and if none matches nothing happens.
                    if (idInventoryCollected.Count > 0)
                    {
                        for (int i = 0; i < idInventoryCollected.Count; i++)
                        {
                            if (idInventoryCollected[i] == 0)
                            {
                                Audiomanager.StopMusic();
                                // Removes the first entry whose value is 0, not the entry at index
                                // 0.
                                idInventoryCollected.Remove(0);
                                // The door is switched to an unlocked door, so the empty-inventory
                                // branch opens it later without the item.
                                Door.GetComponent<PropClass>()._proptype = PROP_TYPE.DOORSCENE;
                                // The level numbers are passed by value when the coroutine starts,
                                // so incrementing currentLevel on the next line does not change
                                // them.
                                StartCoroutine(TransisiLevel(currentLevel, currentLevel + 1));
                                currentLevel++;
                                // A seven-second fade covers this transition, longer than the
                                // one-second move inside TransisiLevel.
                                StartCoroutine(DelayOpenSoundDoorScene(7f));
                                Audiomanager.PlaySound("IN_Gate", Audiomanager.audioListen.transform);
                                break;
                            }
                            else if (idInventoryCollected[i] == 1)
                            {
                                // Item 1 opens the door only while pocongDead is false; otherwise
                                // a locked sound and a dialog play instead.
                                if (!EnemyManager.pocongDead)
                                {
                                    Audiomanager.StopMusic();
                                    // Removes an entry of value 0 if one exists; the item 1 entry
                                    // stays in the list.
                                    idInventoryCollected.Remove(0);
                                    Door.GetComponent<PropClass>()._proptype = PROP_TYPE.DOORSCENE;
                                    StartCoroutine(TransisiLevel(currentLevel, currentLevel + 1));
                                    currentLevel++;
                                    StartCoroutine(DelayOpenSoundDoorScene(7f));
                                    Audiomanager.PlaySound("IN_Gate", Audiomanager.audioListen.transform);
                                }
                                else
                                {
                                    Audiomanager.PlaySound("IN_GateLocked", Audiomanager.audioListen.transform);
                                    UIDialogManager.Instances.AssignDialog("ID029-CH001-STG005-N0011-T000");
                                }

                                break;
                            }
                        }
                    }
                    else
                    {
                        // With nothing held, the door's own prop type decides between the locked
                        // response and the transition.
                        if (Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENELOCKED)
                        {
                            UIDialogManager.Instances.AssignDialog(Door.GetComponent<PropClass>()._dialogId);
                            Audiomanager.PlaySound("IN_GateLocked", Audiomanager.audioListen.transform);
                        }
                        else if (Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENE)
                        {
                            Audiomanager.StopMusic();
                            StartCoroutine(DelayOpenSoundDoorScene(7f));
                            Audiomanager.PlaySound("IN_Gate", Audiomanager.audioListen.transform);
                            StartCoroutine(TransisiLevel(currentLevel, currentLevel + 1));
                            currentLevel++;
                        }

                    }

                   
                }
            }
            #endregion
            #region mainJalan
            else if (levels[1].activeSelf)
            {
                if (Door.name == "Next")
                {

                   

                    // Starts the music only if it is not already playing, so going back and forth
                    // does not restart it.
                    if (!AudioController.IsPlaying("AM_NormalTens"))
                    {
                        Audiomanager.PlayMusic("AM_NormalTens");
                    }


                    // Ordinary doors use a one-second fade, the same length as TransisiLevel's
                    // wait before teleporting.
                    Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);

                    StartCoroutine(DelayOpenSoundDoorScene(1));

                    StartCoroutine(TransisiLevel(currentLevel, currentLevel + 1));
                    currentLevel++;
                }
                else if (Door.name == "Back")
                {

                    if (!AudioController.IsPlaying("AM_NightOutside"))
                    {
                        Audiomanager.PlayMusic("AM_NightOutside");
                    }

                    Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);

                    StartCoroutine(DelayOpenSoundDoorScene(1));

                    StartCoroutine(TransisiLevel(currentLevel, currentLevel - 1));
                    currentLevel--;

                }
            }
            #endregion
            #region mainRumah
            else if (levels[2].activeSelf)
            {
                if (Door.name == "Next")
                {
                    Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                    StartCoroutine(DelayOpenSoundDoorScene(1));
                    StartCoroutine(TransisiLevel(currentLevel, currentLevel + 1));
                    currentLevel++;
                }
                else if (Door.name == "Back")
                {
                    Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                    StartCoroutine(DelayOpenSoundDoorScene(1));

                    StartCoroutine(TransisiLevel(currentLevel, currentLevel - 1));
                    currentLevel--;

                }
            }
            #endregion
            #region mainBawah
            else if (levels[3].activeSelf)
            {
                if (Door.name == "Next")
                {

                    // The Next door here needs exactly two held items; any other count falls back
                    // to the door's prop type.
                    if (idInventoryCollected.Count == 2)
                    {

                        // Removes the first entry whose value is 0 and leaves the other item.
                        idInventoryCollected.Remove(0);
                        Audiomanager.PlaySound("IN_UnlockDoor", Audiomanager.audioListen.transform);
                        StartCoroutine(DelayOpenSoundDoorScene(2));
                        Door.GetComponent<PropClass>()._proptype = PROP_TYPE.DOORSCENE;
                        StartCoroutine(TransisiLevel(currentLevel, currentLevel + 1));
                        currentLevel++;
                    }
                    else
                    {
                        if (Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENELOCKED)
                        {
                            Audiomanager.PlaySound("IN_LockedDoor", Audiomanager.audioListen.transform);
                            UIDialogManager.Instances.AssignDialog(Door.GetComponent<PropClass>()._dialogId);
                        }
                        else if (Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENE)
                        {
                            StartCoroutine(TransisiLevel(currentLevel, currentLevel + 1));
                            Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                            StartCoroutine(DelayOpenSoundDoorScene(1));
                            currentLevel++;
                        }
                    }

                    
                }

                // Checked separately from the Next branch; a door name cannot match both.
                if (Door.name == "Back")
                {
                    Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                    StartCoroutine(DelayOpenSoundDoorScene(1));
                    // Going back after pocongDead is set hides bossKunti and changes the music.
                    if (EnemyManager.pocongDead)
                    {
                        EnemyManager.Instance.bossKunti.SetActive(false);
                        Audiomanager.StopMusic();
                        Audiomanager.PlayMusic("AM_NormalTens");
                    }
                    StartCoroutine(TransisiLevel(currentLevel, currentLevel - 1));
                    currentLevel--;

                }
            }
            #endregion
            #region mainHall
            else if (levels[4].activeSelf)
            {
                if (Door.name == "Back")
                {
                    // Leaving this level after pocongDead is set takes away the matches and
                    // switches to the chase music.
                    if (EnemyManager.pocongDead)
                    {
                        if (idInventoryCollected.Count > 0)
                        {
                            for (int i = 0; i < idInventoryCollected.Count; i++)
                            {
                                // Every id-2 entry met during the forward scan is removed and the
                                // match count zeroed.
                                if (idInventoryCollected[i] == 2)
                                {
                                    totalMatches = 0;
                                    idInventoryCollected.Remove(idInventoryCollected[i]);
                                }
                            }
                        }
                        Audiomanager.StopMusic();
                        Audiomanager.PlayMusic("AM_HighTensRun");
                    }
                    Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                    StartCoroutine(DelayOpenSoundDoorScene(1));

                    StartCoroutine(TransisiLevel(currentLevel, currentLevel - 1));
                    currentLevel--;
                }
                else if (Door.name == "Next")
                {

                    // The Next door works only while pocongDead is false, and it also shows the
                    // attack button.
                    if (!EnemyManager.pocongDead)
                    {
                        UIscript.instance.buttonAttack.SetActive(true);
                        Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);

                        StartCoroutine(DelayOpenSoundDoorScene(1));

                        StartCoroutine(TransisiLevel(currentLevel, currentLevel + 1));
                        currentLevel++;

                        Audiomanager.StopMusic();
                        Audiomanager.PlayMusic("AM_MidTens");
                    }
                         
                }
            }
            #endregion
            #region mainPocong
            else if (levels[5].activeSelf)
            {
                // This level has only a Back door; a Next door here does nothing.
                if (Door.name == "Back")
                {
                    Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                    StartCoroutine(DelayOpenSoundDoorScene(1));
                    StartCoroutine(TransisiLevel(currentLevel, currentLevel - 1));
                    currentLevel--;
                }
            }
            #endregion

            
        }
        else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {

            // In minigames there is no level swap; doors end or fail the current stage.
            mainPlayer.transform.LookAt(new Vector3(Door.transform.position.x, mainPlayer.transform.position.y, Door.transform.position.z));
            // Each branch that matches clears idInventoryCollected, which makes i < Count fail and
            // ends the loop. A branch that does not clear lets the scan go on to the next entry.
            if (idInventoryCollected.Count > 0)
            {
                for (int i = 0; i < idInventoryCollected.Count; i++)
                {
                    // Item 0 at any stage other than 9, 13, 19, 29 or 39 ends the stage: the
                    // inventory is emptied and either the next-stage panel or the trap result
                    // follows.
                    if (idInventoryCollected[i] == 0 && MiniGamesManager.instance.currentStage != 13 && MiniGamesManager.instance.currentStage != 9 && MiniGamesManager.instance.currentStage != 19 && MiniGamesManager.instance.currentStage != 29 && MiniGamesManager.instance.currentStage != 39)
                    {
                        idInventoryCollected.Clear();
                        // Hides every slot and blanks its counter. The refill loop after it runs
                        // zero times because the list was just cleared.
                        for (int j = 0; j < parentInventory.transform.childCount; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                            parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                        }
                        for (int j = 0; j < idInventoryCollected.Count; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                            parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                        }
                        
                        // JumpScareMiniGame on the door selects the trap outcome instead of the
                        // stage-clear panel.
                        if (!Door.GetComponent<PropClass>().JumpScareMiniGame)
                        {
                            Audiomanager.StopMusic();
                            Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);

                            UIMenuManager.Instance.UINextMiniGame.SetActive(true);
                            // The next-stage panel shows MiniGamesManager's bestTimer, formatted
                            // by UIMenuManager.
                            UIMenuManager.Instance.currentTimeNextRoom.text = UIMenuManager.Instance.FormatTime(MiniGamesManager.instance.bestTimer);

                            
                        }
                        else if (Door.GetComponent<PropClass>().JumpScareMiniGame)
                        {
                            ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                            // Trap doors deal 3 damage, the same as full health after Awake or
                            // revive.
                            mainPlayer.GetComponent<PlayerScript>().TakeDamage(3);
                            UIMenuManager.Instance.UIStartJumpScare(0);
                            // The trap count is raised, sent to analytics and saved under the same
                            // PlayerPrefs key.
                            AnalyticsManager.DeadbyTraps++;
                            AnalyticsManager.SendData("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                            PlayerPrefs.SetInt("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                            
                        }


                        Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                        break;
                    }
                    else if (idInventoryCollected[i] == 0 && MiniGamesManager.instance.currentStage == 9)
                    {
                        // Stage 9 with item 0 empties the inventory and assigns a dialog instead
                        // of showing a panel.
                        ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                        idInventoryCollected.Clear();
                        for (int j = 0; j < parentInventory.transform.childCount; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                            parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                        }

                        for (int j = 0; j < idInventoryCollected.Count; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                            parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                        }



                        UIDialogManager.Instances.AssignDialog("ID033-CH001-STG005-N000-T000-Escaperoom-Ending");
                    }
                    else if (idInventoryCollected[i] == 0 && MiniGamesManager.instance.currentStage == 19)
                    {
                        ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                        idInventoryCollected.Clear();
                        for (int j = 0; j < parentInventory.transform.childCount; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                            parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                        }

                        for (int j = 0; j < idInventoryCollected.Count; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                            parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                        }

                        // Stages 19, 29 and 39 with item 0 end the escape-room run through
                        // EndingEscapeRoom.
                        Audiomanager.StopMusic();
                        Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);
                        UIMenuManager.Instance.EndingEscapeRoom();
                    }
                    else if (idInventoryCollected[i] == 0 && MiniGamesManager.instance.currentStage == 29)
                    {
                        ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                        idInventoryCollected.Clear();
                        for (int j = 0; j < parentInventory.transform.childCount; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                            parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                        }

                        for (int j = 0; j < idInventoryCollected.Count; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                            parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                        }

                        Audiomanager.StopMusic();
                        Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);
                        UIMenuManager.Instance.EndingEscapeRoom();
                    }
                    else if (idInventoryCollected[i] == 0 && MiniGamesManager.instance.currentStage == 39)
                    {
                        ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                        idInventoryCollected.Clear();
                        for (int j = 0; j < parentInventory.transform.childCount; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                            parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                        }

                        for (int j = 0; j < idInventoryCollected.Count; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                            parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                        }

                        Audiomanager.StopMusic();
                        Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);
                        UIMenuManager.Instance.EndingEscapeRoom();
                    }
                    else if (idInventoryCollected[i] == 0 && MiniGamesManager.instance.currentStage == 13)
                    {
                        // At stage 13 the key alone is not enough: a locked door plays a sound and
                        // the scan goes on to the next entry.
                        if (Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENELOCKED)
                        {
                            Audiomanager.PlaySound("IN_LockedDoor", Audiomanager.audioListen.transform);
                        }
                        else if (Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENE)
                        {
                            idInventoryCollected.Clear();
                            for (int j = 0; j < parentInventory.transform.childCount; j++)
                            {
                                parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                                parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                            }

                            for (int j = 0; j < idInventoryCollected.Count; j++)
                            {
                                parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                                parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                            }

                            if (!Door.GetComponent<PropClass>().JumpScareMiniGame)
                            {
                                UIMenuManager.Instance.UINextMiniGame.SetActive(true);
                                UIMenuManager.Instance.currentTimeNextRoom.text = UIMenuManager.Instance.FormatTime(MiniGamesManager.instance.bestTimer);
                                Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);
                                Audiomanager.StopMusic();
                            }
                            else if (Door.GetComponent<PropClass>().JumpScareMiniGame)
                            {
                                ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                                mainPlayer.GetComponent<PlayerScript>().TakeDamage(3);
                                UIMenuManager.Instance.UIStartJumpScare(0);
                                AnalyticsManager.DeadbyTraps++;
                                AnalyticsManager.SendData("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                                PlayerPrefs.SetInt("DeadbyTraps", AnalyticsManager.DeadbyTraps);                              
                            }

                            Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                        }


                    }
                    else if (idInventoryCollected[i] == 2 && Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENE)
                    {
                        idInventoryCollected.Clear();
                        for (int j = 0; j < parentInventory.transform.childCount; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                            parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                        }

                        for (int j = 0; j < idInventoryCollected.Count; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                            parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                        }

                        if (!Door.GetComponent<PropClass>().JumpScareMiniGame)
                        {
                            UIMenuManager.Instance.UINextMiniGame.SetActive(true);
                            UIMenuManager.Instance.currentTimeNextRoom.text = UIMenuManager.Instance.FormatTime(MiniGamesManager.instance.bestTimer);
                            Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);
                            Audiomanager.StopMusic();
                        }
                        else if (Door.GetComponent<PropClass>().JumpScareMiniGame)
                        {
                            ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                            mainPlayer.GetComponent<PlayerScript>().TakeDamage(3);
                            UIMenuManager.Instance.UIStartJumpScare(0);
                            AnalyticsManager.DeadbyTraps++;
                            AnalyticsManager.SendData("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                            PlayerPrefs.SetInt("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                            
                        }

                        Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                    }
                    else if (idInventoryCollected[i] == 1 && Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENE)
                    {
                        idInventoryCollected.Clear();
                        for (int j = 0; j < parentInventory.transform.childCount; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                            parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                        }

                        for (int j = 0; j < idInventoryCollected.Count; j++)
                        {
                            parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                            parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                        }
                        if (!Door.GetComponent<PropClass>().JumpScareMiniGame)
                        {
                            UIMenuManager.Instance.UINextMiniGame.SetActive(true);
                            UIMenuManager.Instance.currentTimeNextRoom.text = UIMenuManager.Instance.FormatTime(MiniGamesManager.instance.bestTimer);
                            Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);
                            Audiomanager.StopMusic();
                        }
                        else if (Door.GetComponent<PropClass>().JumpScareMiniGame)
                        {
                            ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                            mainPlayer.GetComponent<PlayerScript>().TakeDamage(3);
                            UIMenuManager.Instance.UIStartJumpScare(0);
                            AnalyticsManager.DeadbyTraps++;
                            AnalyticsManager.SendData("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                            PlayerPrefs.SetInt("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                            
                        }

                        Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                    }

                }
            }
            else
            {
                // With an empty inventory the door's prop type decides; a locked door plays a
                // sound and shows its own dialog.
                if (Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENELOCKED)
                {
                    Audiomanager.PlaySound("IN_LockedDoor", Audiomanager.audioListen.transform);
                    UIDialogManager.Instances.AssignDialog(Door.GetComponent<PropClass>()._dialogId);
                }
                else if (Door.GetComponent<PropClass>()._proptype == PROP_TYPE.DOORSCENE)
                {
                    ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                    idInventoryCollected.Clear();
                    for (int j = 0; j < parentInventory.transform.childCount; j++)
                    {
                        parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                        parentInventory.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
                    }

                    for (int j = 0; j < idInventoryCollected.Count; j++)
                    {
                        parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                        parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                    }

                    if (!Door.GetComponent<PropClass>().JumpScareMiniGame)
                    {
                        // Stage 49 finishes the escape room instead of offering the next stage.
                        if (MiniGamesManager.instance.currentStage != 49)
                        {
                            UIMenuManager.Instance.UINextMiniGame.SetActive(true);
                            UIMenuManager.Instance.currentTimeNextRoom.text = UIMenuManager.Instance.FormatTime(MiniGamesManager.instance.bestTimer);
                            Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);
                            Audiomanager.StopMusic();
                        }
                        else if (MiniGamesManager.instance.currentStage == 49)
                        {
                            Audiomanager.StopMusic();
                            Audiomanager.PlaySound("Mission_Clear", Audiomanager.audioListen.transform);
                            UIMenuManager.Instance.EndingEscapeRoom();
                        }

                    }
                    else if (Door.GetComponent<PropClass>().JumpScareMiniGame)
                    {
                        ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                        mainPlayer.GetComponent<PlayerScript>().TakeDamage(3);
                        UIMenuManager.Instance.UIStartJumpScare(0);
                        AnalyticsManager.DeadbyTraps++;
                        AnalyticsManager.SendData("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                        PlayerPrefs.SetInt("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                        
                    }

                    Audiomanager.PlaySound("IN_OpenDoor", Audiomanager.audioListen.transform);
                }                
            }

        }
    }

    /// <summary>
    /// Opens a door inside a level. The first call stops the player, starts the rotation done in
    /// Update and turns off the door's collider so it cannot be used again. In minigames the door's
    /// PropClass flags add effects; several can apply to one door, and a door with none of them
    /// shows dialog 3.
    /// </summary>
    public void OpenDoorInLevel(GameObject Door)
    {

        // While isOpenDoor is true, later calls do nothing.
        if (!isOpenDoor)
        {
            Audiomanager.PlaySound("IN_OpenDoor_InLevel", Audiomanager.audioListen.transform);
            // Making the destination the current position stops the walk at the door.
            hitPoint = mainPlayer.transform.position;
            currentDoor = Door;
            isOpenDoor = true;
            // The action button is hidden for this door's prop type before any effect runs.
            ActiveButtonAction(false, Door.GetComponent<PropClass>()._proptype);
            Door.GetComponent<BoxCollider>().enabled = false;

            if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
            {               
               
                if (Door.GetComponent<PropClass>().JumpScareMiniGame)
                {
                    UIMenuManager.Instance.UIStartJumpScare(0);
                    mainPlayer.GetComponent<PlayerScript>().TakeDamage(3);
                    ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
                    AnalyticsManager.DeadbyTraps++;
                    AnalyticsManager.SendData("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                    PlayerPrefs.SetInt("DeadbyTraps", AnalyticsManager.DeadbyTraps);
                    
                }

                if (Door.GetComponent<PropClass>().KeyMiniGames)
                {
                    UIMenuManager.Instance.StartDialogInteraction(0);
                    // The key door gives item 0 through the normal pickup path, which also updates
                    // the slot and shows dialog 0.
                    InsertInventory(0, Door);
                }
                if (Door.GetComponent<PropClass>().HammerMiniGames)
                {
                    UIMenuManager.Instance.StartDialogInteraction(1);
                    // The hammer door gives item 1 the same way.
                    InsertInventory(1, Door);
                }
                if (Door.GetComponent<PropClass>().GeneralDoor)
                {
                    Debug.Log("pintubiasa");
                }

                // Wakes the enemy linked to this door by enabling its agent and animator.
                if (Door.GetComponent<PropClass>().ActivatedEnemyCek)
                {
                    Door.GetComponent<PropClass>().ActivatedEnemyObj.GetComponent<NavMeshAgent>().enabled = true;
                    Door.GetComponent<PropClass>().ActivatedEnemyObj.GetComponent<Animator>().enabled = true;
                }

                if (!Door.GetComponent<PropClass>().JumpScareMiniGame && !Door.GetComponent<PropClass>().KeyMiniGames && !Door.GetComponent<PropClass>().GeneralDoor && !Door.GetComponent<PropClass>().ActivatedEnemyCek && !Door.GetComponent<PropClass>().HammerMiniGames)
                {
                    UIMenuManager.Instance.StartDialogInteraction(3);
                }

                
            }
        }
    }

    /// <summary>
    /// Moves the door's rotation about y by a 2·deltaTime fraction toward -70 for "kurang" or +70
    /// for "nambah", and forces x to 0. Example: at 60 fps each frame closes about 3.3% of the
    /// remaining angle, so the door slows as it nears its target. Other names do not rotate.
    /// </summary>
    void RotateDoor(GameObject door)
    {
        
        if (door.name == "kurang")
            door.transform.rotation = Quaternion.Slerp(Quaternion.Euler(0, door.transform.rotation.eulerAngles.y, door.transform.rotation.eulerAngles.z), Quaternion.Euler(0, -70, door.transform.rotation.eulerAngles.z), 2 * Time.deltaTime);
        else if (door.name == "nambah")
            door.transform.rotation = Quaternion.Slerp(Quaternion.Euler(0, door.transform.rotation.eulerAngles.y, door.transform.rotation.eulerAngles.z), Quaternion.Euler(0, 70, door.transform.rotation.eulerAngles.z), 2 * Time.deltaTime);

    }

    /// <summary>
    /// Stores the position where the player should appear on returning to level current.
    /// </summary>
    void SetStartPos(int current, Vector3 newPos)
    {
        startPos[current] = newPos;
    }

    /// <summary>
    /// Puts the player at SpawnFirstTime and restores the fixed start point of each of the six
    /// levels. startPos needs at least six entries.
    /// </summary>
    void ResetStartPos()
    {
        mainPlayer.transform.position = SpawnFirstTime.transform.position;
        mainPlayer.transform.rotation = SpawnFirstTime.transform.rotation;

        startPos[0] = Vector3.zero;
        startPos[1] = new Vector3(0, 0, 83);
        startPos[2] = new Vector3(-2, 0, 175);
        startPos[3] = new Vector3(-95, 0, 303);
        startPos[4] = new Vector3(-105, 0, 492);
        startPos[5] = new Vector3(-105, 0, 620);
    }

    /// <summary>
    /// Starts a four-second countdown that disables the given wall at the end.
    /// </summary>
    public void HitWall(GameObject wall)
    {
        StartCoroutine(DelayHitWall(wall));
    }


    /// <summary>
    /// With playerTurn set, it stops the player, faces the candle and starts the delayed lighting,
    /// which a new click cancels. Without it, the candle's collider shrinks to 1×1×1 and its child
    /// 0 is set at once. runningTurnOn is set in both cases.
    /// </summary>
    public void TurnOnOffCandle(GameObject candle, bool turnOn, float time, bool playerTurn)
    {
        runningTurnOn = true;
        if (playerTurn)
        {
            StartCoroutine(DelayTurnOnOffCandle(candle, turnOn, time));
            // Writes the raycast field hit, not hitPoint; the coroutine is what stops movement.
            hit.point = mainPlayer.transform.position;
            mainPlayer.transform.LookAt(new Vector3(candle.transform.position.x, mainPlayer.transform.position.y, candle.transform.position.z));
        }
        else
        {
            candle.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);
            candle.transform.GetChild(0).gameObject.SetActive(turnOn);
        }
    }

    /// <summary>
    /// Forwards to EventManager.ActivatedObjectMethod; false with PROP_TYPE.UNTAGGED is how this
    /// class hides the action button.
    /// </summary>
    public void ActiveButtonAction(bool isActive, PROP_TYPE type)
    {
        EventManager.ActivatedObjectMethod(isActive,type);
    }
    /// <summary>
    /// Same forwarding as ActiveButtonAction.
    /// </summary>
    public void CallBackSystemonActivate(bool isActive, PROP_TYPE type)
    {
        EventManager.ActivatedObjectMethod(isActive, type);
    }

    #region IEnumerator

    /// <summary>
    /// Moves the player from one level object to another behind the fade started alongside it.
    /// Slots are redrawn at once; after one second the levels are swapped and the player is placed
    /// at startPos of the new level. It then runs the special arrival cases for levels 0, 1 and 5
    /// and restarts movement from the new position. The currentLevel parameter hides the field.
    /// </summary>
    IEnumerator TransisiLevel(int currentLevel, int newLevel)
    {
        if (newLevel == 0)
        {
            // Entering level 0 switches the first camera trigger's collider back on.
            triggerFirstCam.GetComponent<BoxCollider>().enabled = true;
        }


        // Hides every slot, then shows one per list entry in order, so the slots close up after
        // items are removed.
        for (int i = 0; i < parentInventory.transform.childCount; i++)
        {
            parentInventory.transform.GetChild(i).gameObject.SetActive(false);
        }

        for (int j = 0; j < idInventoryCollected.Count; j++)
        {
            parentInventory.transform.GetChild(j).gameObject.SetActive(true);
            parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
        }

        ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
        // The agent is off while the transform is teleported; re-enabling it afterwards attaches
        // it to the NavMesh at the new spot.
        mainPlayer.GetComponent<NavMeshAgent>().enabled = false;        
        yield return new WaitForSeconds(1);
        // Faces the arrival point's x and z before moving there, keeping the player's own height.
        mainPlayer.transform.LookAt(new Vector3(startPos[newLevel].x, mainPlayer.transform.position.y, startPos[newLevel].z));
        levels[currentLevel].SetActive(false);
        levels[newLevel].SetActive(true);
        mainPlayer.transform.position = startPos[newLevel];
        // Arriving at level 0 with pocongDead set starts the ending: dialog 4, the end camera
        // trigger, a different attack button sprite, and a fixed spawn at (0,0,-25).
        if (newLevel == 0 && EnemyManager.pocongDead)
        {
           
            UIMenuManager.Instance.StartDialogInteraction(4);          
            triggerEndCam.SetActive(true);
            UIscript.instance.fillAttackButton.gameObject.SetActive(false);
            UIscript.instance.buttonAttack.GetComponent<Image>().sprite = UIscript.instance.spriteButtonAttack[1];
            mainPlayer.transform.position = new Vector3(0, 0, -25);
        }

        // The first arrival at level 1 with pocongDead set places bossKunti 15 units behind the
        // player on z, sets it to chase, and plays a jump scare.
        if (newLevel == 1 && EnemyManager.pocongDead && !jumpScareKuntiHall)
        {
            EnemyManager.Instance.bossKunti.SetActive(true);
            EnemyManager.Instance.bossKunti.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled = true;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().myKuntiState = KuntiState.CHASE;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelayChase = 15;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelaySpawn = 5;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().speedMove = 5;
            EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().inAction = false;
            EnemyManager.Instance.bossKunti.transform.position = new Vector3(mainPlayer.transform.position.x, mainPlayer.transform.position.y, mainPlayer.transform.position.z - 15);
            EnemyManager.Instance.bossKunti.transform.LookAt(PlayerScript.playerTransform);
            Audiomanager.StopMusic();
            Audiomanager.PlayMusic("AM_HighTensRun");
            UIMenuManager.Instance.UIStartJumpScare(0);
            jumpScareKuntiHall = true;
        }



        if (newLevel == 5)
        {
            UIDialogManager.Instances.StartTutorial4();
        }

        // Clears the old destination so MovePlayer does not walk back toward a point in the
        // previous level.
        hitPoint = mainPlayer.transform.position;
        mainPlayer.GetComponent<NavMeshAgent>().enabled = true;        
    }

    /// <summary>
    /// Hides the action button, stops the player and waits the given time. If no click cancelled
    /// it, the candle's collider becomes 2×2×1, its child 0 is set, and it is counted for the
    /// scene. One match is then spent, even when turnOn is false. Example: 5 matches and five
    /// candles show 4x through 0x; at 0 the matches entry is removed and later items move down one
    /// slot.
    /// </summary>
    IEnumerator DelayTurnOnOffCandle(GameObject candle, bool turnOn, float time)
    {
        ActiveButtonAction(false, candle.GetComponent<PropClass>()._proptype);
        hitPoint = mainPlayer.transform.position;
        Audiomanager.PlaySound("IN_Lighter", Audiomanager.audioListen.transform);
        yield return new WaitForSeconds(time);

        if (runningTurnOn)
        {
            candle.GetComponent<BoxCollider>().size = new Vector3(2, 2, 1);
            candle.transform.GetChild(0).gameObject.SetActive(turnOn);
            Audiomanager.PlaySound("IN_LighterOn", Audiomanager.audioListen.transform);
            if (GameController.CurSCene == GAME_SCENE.INGAME)
            {
                // In the story scene, lit candles are registered with EnemyManager; its candles
                // count sets pocong damage in DelayAttackAnim.
                EnemyManager.Instance.AddCandleOn(candle);               
            }
            else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
            {                
                MiniGamesManager.instance.totalCandle++;
                
            }
            

            // One match per finished candle action; the label is refreshed in the matches slot
            // found by id 2.
            totalMatches--;          

            for (int i = 0; i < idInventoryCollected.Count; i++)
            {
                if (idInventoryCollected[i] == 2)
                {
                    parentInventory.transform.GetChild(i).transform.GetChild(1).gameObject.GetComponent<Text>().text = totalMatches + "x";
                    break;
                }
                
            }

            // At zero, the matches slot is blanked, the entry removed and isExistMatches cleared,
            // so the next pickup creates a new slot.
            if (totalMatches == 0)
            {
               
                for (int i = 0; i < idInventoryCollected.Count; i++)
                {
                    if (idInventoryCollected[i] == 2)
                    {
                        isExistMatches = false;
                        parentInventory.transform.GetChild(i).gameObject.SetActive(false);
                        parentInventory.transform.GetChild(i).transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
                        idInventoryCollected.RemoveAt(i);
                        break;
                    }                   
                }

                // Redraws all slots from the list so the items after the removed matches move down
                // to fill the gap.
                for (int j = 0; j < parentInventory.transform.childCount; j++)
                {
                    parentInventory.transform.GetChild(j).gameObject.SetActive(false);
                }

                for (int j = 0; j < idInventoryCollected.Count; j++)
                {
                    parentInventory.transform.GetChild(j).gameObject.SetActive(true);
                    parentInventory.transform.GetChild(j).transform.GetChild(0).GetComponent<Image>().sprite = spriteItems[idInventoryCollected[j]];
                }
            }
        }
    }

    /// <summary>
    /// Starts the attack animation and blocks clicks. After 0.3 s it casts 12 units along the
    /// player's forward on layerMaskEnemy and damages the first hit if it implements Idamageable.
    /// An EnemyScript takes 1. A PocongScript takes one less than the EnemyManager candle count for
    /// 2 to 6 candles (6 gives 5), and 0 otherwise. A KuntiScript takes 0.
    /// </summary>
    IEnumerator DelayAttackAnim(Animator playerAnim)
    {
        playerAnim.SetBool("isAttack", true);
        isOnAction = true;
        yield return new WaitForSeconds(0.3f);

        // The hit is tested once, after the delay, along whatever facing the player has then.
        if (Physics.Raycast(mainPlayer.transform.position, mainPlayer.transform.forward, out hitEnemy, 12f, layerMaskEnemy))
        {
            Idamageable enemyHit = hitEnemy.collider.gameObject.GetComponent<Idamageable>();
            if (enemyHit != null)
            {
                if (hitEnemy.collider.gameObject.GetComponent<EnemyScript>() != null)
                {
                    enemyHit.TakeDamage(1);
                }
                else if (hitEnemy.collider.gameObject.GetComponent<PocongScript>() != null)
                {
                    if (EnemyManager.Instance.candles.Count == 6)
                    {
                        enemyHit.TakeDamage(5);
                    }

                    else if (EnemyManager.Instance.candles.Count == 5)
                    {
                        enemyHit.TakeDamage(4);
                    }
                    else if (EnemyManager.Instance.candles.Count == 4)
                    {
                        enemyHit.TakeDamage(3);
                    }
                    else if (EnemyManager.Instance.candles.Count == 3)
                    {
                        enemyHit.TakeDamage(2);
                    }
                    else if (EnemyManager.Instance.candles.Count == 2)
                    {
                        enemyHit.TakeDamage(1);
                    }
                    else enemyHit.TakeDamage(0);
                    
                }
                else if (hitEnemy.collider.gameObject.GetComponent<KuntiScript>() != null)
                {
                    enemyHit.TakeDamage(0);
                }
            }
        }
    }
    /// <summary>
    /// Shows a random loading tip and fades out for delay seconds, then fades back in and resets
    /// the player's idle delay to 10. GetPoint accepts clicks only while the fade animator is in
    /// its "idle" state.
    /// </summary>
    public IEnumerator DelayOpenSoundDoorScene(float delay)
    {
        UIMenuManager.Instance.UILoadingTips.SetActive(true);
        // The integer Random.Range excludes its upper bound, so any tip index can be picked.
        UIMenuManager.Instance.teksTipsLoading.text = UIMenuManager.Instance.dataTipsLoading[UnityEngine.Random.Range(0, UIMenuManager.Instance.dataTipsLoading.Length)];
        UIMenuManager.Instance.FadeInfadeOut.GetComponent<Animator>().SetBool("isFade", true);
        yield return new WaitForSeconds(delay);
        UIMenuManager.Instance.UILoadingTips.SetActive(false);
        UIMenuManager.Instance.FadeInfadeOut.GetComponent<Animator>().SetBool("isFade", false);
        PlayerScript.Instance.timeDelayIdle = 10f;
    }

    /// <summary>
    /// Stops the player and counts down four seconds, shrinking the fill icon from 1 to 0. After 1
    /// s the fill is 0.75. At zero the wall object is turned off and the icon hidden. The loop has
    /// no cancel check, so clicking away does not stop it.
    /// </summary>
    IEnumerator DelayHitWall(GameObject wall)
    {
        float countDownHammer = 4;

        ActiveButtonAction(false, wall.GetComponent<PropClass>()._proptype);
        hitPoint = mainPlayer.transform.position;
        UIscript.instance.iconFillInteraction.SetActive(true);
        UIscript.instance.iconFillInteraction.GetComponent<Image>().fillAmount = 1;
        UIscript.instance.iconFillInteraction.GetComponent<Image>().sprite = UIMenuManager.Instance.iconFillhammer;
        while (countDownHammer > 0)
        {
            countDownHammer -= Time.deltaTime;
            UIscript.instance.iconFillInteraction.GetComponent<Image>().fillAmount = Mathf.Clamp(countDownHammer / 4f, 0, 1);
            if (countDownHammer <= 0)
            {
                wall.SetActive(false);
                UIscript.instance.iconFillInteraction.SetActive(false);
            }
            // Waits until the end of each frame, so the countdown advances once per frame by
            // deltaTime.
            yield return new WaitForEndOfFrame();

        }
    }

    /// <summary>
    /// Resets the run: attack button, flags, matches and inventory first, then a one-second fade.
    /// After it, the game-over screens close, start points reset, all audio stops, only level 0
    /// stays active, the battery refills, EventManager restarts objects and the player's collider
    /// comes back on.
    /// </summary>
    IEnumerator DelayRestart()
    {
        UIscript.instance.fillAttackButton.gameObject.SetActive(true);
        UIscript.instance.buttonAttack.GetComponent<Image>().sprite = UIscript.instance.spriteButtonAttack[0];
        isExistMatches = false;
        jumpScareKuntiHall = false;
        triggerEndCam.SetActive(false);
        triggerFirstCam.GetComponent<BoxCollider>().enabled = false;
        totalMatches = 0;
        idInventoryCollected.Clear();
        for (int i = 0; i < parentInventory.transform.childCount; i++)
        {
            parentInventory.transform.GetChild(i).gameObject.SetActive(false);
            parentInventory.transform.GetChild(i).transform.GetChild(1).GetComponent<Text>().text = string.Empty; // Matchstick
        }
        StartCoroutine(DelayOpenSoundDoorScene(1));
        yield return new WaitForSeconds(1f);
        UIMenuManager.Instance.DamageAnim.SetInteger("healthPlayer", 3);
        UIMenuManager.Instance.UIGameOver.SetActive(false);
        startPos[0] = Vector3.zero;
        // Also teleports the player to SpawnFirstTime.
        ResetStartPos();
        if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {
            UIMenuManager.Instance.UIGameOverMiniGames.SetActive(false);
            UIMenuManager.Instance.UITimerMiniGames.SetActive(false);
        }
        AudioController.StopAll();
        
        for (int i = 0; i < levels.Length; i++)
        {
            if (i == 0)
            {
                levels[i].SetActive(true);
            }
            else levels[i].SetActive(false);
        }
        valueBattery = 1;
        EventManager.RestartObjectMethod();
        mainPlayer.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Brings the player back where they fell. Inventory and level are kept, and after a one-second
    /// fade it restores 3 health, a full battery, the agent, the light and the animator's alive
    /// state.
    /// </summary>
    IEnumerator DelayRevive()
    {
        mainPlayer.GetComponent<BoxCollider>().enabled = true;
        StartCoroutine(DelayOpenSoundDoorScene(1));
        yield return new WaitForSeconds(1f);
        UIMenuManager.Instance.DamageAnim.SetInteger("healthPlayer", 3);
        UIMenuManager.Instance.UIGameOver.SetActive(false);
        mainPlayer.GetComponent<NavMeshAgent>().enabled = true;
        PlayerScript.Instance.LightHp.SetActive(true);
        valueBattery = 1;
        player.health = 3;
        mainPlayer.GetComponent<Animator>().SetBool("isDead", false);
    }


    #endregion

    /// <summary>
    /// Public starting point for DelayRestart.
    /// </summary>
    public void ButtonRestart()
    {
        StartCoroutine(DelayRestart());
    }

    /// <summary>
    /// Public starting point for DelayRevive.
    /// </summary>
    public void RevivePlayer()
    {
        StartCoroutine(DelayRevive());
    }

    /// <summary>
    /// Moves on to the next minigame stage. It raises the stage number, fades for one second, hides
    /// the action button, disables the agent and asks MiniGamesManager to move to the new stage.
    /// GetPoint turns the agent back on at the next accepted click.
    /// </summary>
    public void NextStageMiniGames()
    {
        Audiomanager.PlaySound("UI_Button_Confirm", Audiomanager.audioListen.transform);
        UIMenuManager.nextMiniGameAds = true;
        MiniGamesManager.instance.currentStage++;
        StartCoroutine(DelayOpenSoundDoorScene(1));
        ActiveButtonAction(false, PROP_TYPE.UNTAGGED);
        mainPlayer.GetComponent<NavMeshAgent>().enabled = false;
        UIMenuManager.Instance.UITimerMiniGames.SetActive(false);
        MiniGamesManager.instance.MoveStage(MiniGamesManager.instance.currentStage, true);
    }
}
