/*
 * Drives a boss enemy that hides, teleports between preset points, walks to candles to put them
 * out, and lunges at or attacks the player. Each frame Update first measures the player distance.
 * SetCandlePoint then picks the state from the timeDelaySpawn countdown and the isTurningOff flag,
 * and StateBoss acts on that state. randomValue is the shared target: an index into EnemyManager's
 * candle list. Index 0 enables the chase timer, lunge and attack and is never put out, while any
 * other index makes the boss put that candle out on contact. Hits, finished attacks, finished
 * candle-outs and chase timeouts all end the same way: re-roll randomValue, switch to Dissapear,
 * allow a new random position and set a 5 second spawn delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PocongScript : MonoBehaviour, Idamageable
{
    /// <summary>
    /// Assigned in Awake, so the instance that wakes last is the one reached through
    /// PocongScript.instance.
    /// </summary>
    [SerializeField] public static PocongScript instance;
    [SerializeField] public EnemyClass myEnemy;
    NavMeshAgent navEnemy;
    [SerializeField] public GameObject mainPlayer, parentStartPosBoss, closeDoor, nextDoor, autoTrigger, jumpScareAfterDead;
    /// <summary>
    /// Filled in Start from the world positions of parentStartPosBoss's children; each hiding spell
    /// teleports the boss to one of these at random.
    /// </summary>
    [SerializeField] private Vector3[] startPosBoss = new Vector3[4];
    [SerializeField] public float distanceToPlayer;
    [SerializeField] public PocongState myPocongState;
    [SerializeField] public float fieldOfViewAngle;
    /// <summary>
    /// Index into EnemyManager.Instance.candles. Each re-roll has a 199 in 1000 chance of a random
    /// index, since Random.Range(0, 1000) &gt; 800 only holds for 801 to 999, and otherwise gives
    /// 0; the random index can itself be 0.
    /// </summary>
    [SerializeField] public int randomValue;
    private RaycastHit hit;
    /// <summary>
    /// timeDelaySpawn gates reappearance: while it is positive the boss stays hidden or in its
    /// lunge, and SetCandlePoint counts it down by Time.deltaTime. timeDelayChase is the 15 second
    /// chase budget and timeDelayTurnOff the 2.8 second candle-out window.
    /// </summary>
    float timeDelayAttack, timeDelayTurnOff, timeDelaySpawn, timeDelayChase;
    Quaternion startRot;
    /// <summary>
    /// firstTimeAppear guards the one-off intro; canRandomPos allows a teleport; specialMove marks
    /// a lunge already used; isTurningOff, isAttacking and isDamage block overlapping actions;
    /// soundDissapearBoss arms a single growl.
    /// </summary>
    bool firstTimeAppear, canRandomPos, specialMove, isTurningOff, isAttacking, isDamage, soundDissapearBoss;
    Animator bossAnim;
    [SerializeField] public EnemyType myEnemyType;
    /// <summary>
    /// Either 0 or 1 from Random.Range(0, 2); the growl plays only for 1, so about half of the
    /// hiding spells are voiced.
    /// </summary>
    private int randomValueSound;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Lets RestartEnemy reset health, flags and doors when the level restarts.
        EventManager.onRestart += RestartEnemy;
        timeDelayChase = 15f;
        canRandomPos = true;
        startRot = gameObject.transform.rotation;
        timeDelaySpawn = 0f;
        timeDelayAttack = 0f;
        if (myEnemyType == EnemyType.BOSS)
        {
            myEnemy.health = 20;
            bossAnim = gameObject.GetComponent<Animator>();
            // Child order decides which slot each point fills.
            for (int i = 0; i < parentStartPosBoss.transform.childCount; i++)
            {
                startPosBoss[i] = parentStartPosBoss.transform.GetChild(i).transform.position;
            }
        }
        myPocongState = PocongState.Dissapear;
        navEnemy = gameObject.GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        if (myEnemyType == EnemyType.BOSS)
        {
            // The boss only acts while the player is alive and neither the dialog nor the tutorial
            // panel is open; otherwise its mesh on child 1 is hidden.
            if (GameManager.Instance.player.health > 0 && !UIDialogManager.Instances.UIDialog.activeSelf && !UIMenuManager.Instance.UITutorialParent.activeSelf)
            {
                // Distance and state must be refreshed before StateBoss reads them this frame;
                // this still runs after death, but the state actions below stop.
                TurnOffCandleorAttack();

                if (myEnemy.health > 0)
                {
                    StateBoss();
                }
            }
            else
            {
                gameObject.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Acts on myPocongState: Dissapear and SpecialMove keep the mesh hidden and speed at 0, Chase
    /// shows the mesh and moves the agent, and TurningOff hands over to DelayTurnOffCandle.
    /// </summary>
    void StateBoss()
    {
        if(myPocongState == PocongState.Dissapear)
        {
            // The growl plays once per hiding spell, only on level 5 and only when
            // randomValueSound came out as 1.
            if (randomValueSound == 1 && soundDissapearBoss && GameManager.Instance.currentLevel == 5)
            {
                Audiomanager.PlaySound("EN_Boss_PocongGrowl", Audiomanager.audioListen.transform);
                soundDissapearBoss = false;
            }
            isTurningOff = false;
            bossAnim.SetBool("isOff", false);

            // Above 5 health the boss teleports once and waits out timeDelaySpawn at that point.
            if (myEnemy.health > 5)
            {
                if (canRandomPos)
                {
                    gameObject.transform.position = startPosBoss[Random.Range(0, startPosBoss.Length)];
                    canRandomPos = false;
                }
                
                timeDelayChase = 15f;
                gameObject.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
            else if(myEnemy.health <= 5 && myEnemy.health > 0)
            {
                // At 1 to 5 health with target 0, it keeps teleporting and resetting
                // timeDelaySpawn to 3 until the distance measured at the start of a frame exceeds
                // 12. For example, a point 8 units from the player sets canRandomPos again, while
                // one 14 away keeps it cleared; at exactly 12 the flag is left unchanged.
                if (randomValue == 0)
                {
                    if (canRandomPos)
                    {
                        timeDelaySpawn = 3f;
                        gameObject.transform.position = startPosBoss[Random.Range(0, startPosBoss.Length)];
                    }          
                    if(distanceToPlayer > 12f)
                    {
                        canRandomPos = false;
                    }
                    else if(distanceToPlayer < 12f)
                    {
                        canRandomPos = true;
                    }
                }
                else if(randomValue != 0 && canRandomPos)
                {
                    gameObject.transform.position = startPosBoss[Random.Range(0, startPosBoss.Length)];
                    canRandomPos = false;
                }            

                timeDelayChase = 15f;
                gameObject.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }

            // Clearing these flags while hidden lets the next appearance take hits and attack
            // again.
            navEnemy.speed = 0f;
            if (isDamage)
            {
                isDamage = false;
            }
            if (isAttacking)
            {
                isAttacking = false;
            }
        }
        else if(myPocongState == PocongState.SpecialMove)
        {
            // Places the boss 5 units along z from the player: at z - 5 when only the front check
            // finds a wall, at z + 5 when only the behind check does, and at z - 5 when neither
            // does. With walls on both sides its position is left unchanged.
            if (GameManager.Instance.CheckWallFrontBoss() && !GameManager.Instance.CheckWallBehindBoss())
            {
                gameObject.transform.position = new Vector3(mainPlayer.transform.position.x, mainPlayer.transform.position.y, mainPlayer.transform.position.z - 5f);
            }
            else if (!GameManager.Instance.CheckWallFrontBoss() && GameManager.Instance.CheckWallBehindBoss())
            {
                gameObject.transform.position = new Vector3(mainPlayer.transform.position.x, mainPlayer.transform.position.y, mainPlayer.transform.position.z + 5f);
            }
            else if (!GameManager.Instance.CheckWallFrontBoss() && !GameManager.Instance.CheckWallBehindBoss())
            {
                gameObject.transform.position = new Vector3(mainPlayer.transform.position.x, mainPlayer.transform.position.y, mainPlayer.transform.position.z - 5f);
            }
            // Faces the target candle on the horizontal plane by keeping its own y.
            gameObject.transform.LookAt(new Vector3(EnemyManager.Instance.candles[randomValue].transform.position.x, gameObject.transform.position.y, EnemyManager.Instance.candles[randomValue].transform.position.z));
            navEnemy.speed = 0f;
            timeDelayChase = 15f;
            gameObject.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            navEnemy.angularSpeed = 360f;
        }
        else if(myPocongState == PocongState.Chase)
        {
            // The boss is hidden and frozen while the dialog, battery or jump-scare UI is open.
            if (UIDialogManager.Instances.UIDialog.activeSelf || UIMenuManager.Instance.UIBattery.activeSelf  || UIMenuManager.Instance.UIJumpScare.activeSelf)
            {
                navEnemy.speed = 0f;
                gameObject.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
            else
            {
                gameObject.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled = true;
                // Speed rises from 4 to 6 once health falls to 5 or less.
                if (myEnemy.health > 5)
                {
                    navEnemy.speed = 4f;
                }
                else if(myEnemy.health <= 5)
                {
                    navEnemy.speed = 6f;
                }
            }
            // The animator state chooses the destination: walking heads for the target candle,
            // while hit or attack pins the agent to its own position.
            if (bossAnim.GetCurrentAnimatorStateInfo(0).IsName("Pocong Walk"))
            {
                EnemyManager.Instance.MoveEnemy(navEnemy, EnemyManager.Instance.candles[randomValue].transform.position);
            }
            else if (bossAnim.GetCurrentAnimatorStateInfo(0).IsName("Pocong Hit") || bossAnim.GetCurrentAnimatorStateInfo(0).IsName("Pocong Attack"))
            {
                EnemyManager.Instance.MoveEnemy(navEnemy, gameObject.transform.position);
            }
            // Only target index 0 runs the chase timer, the lunge and the attack.
            if (randomValue == 0)
            {
                if(timeDelayChase > 0)
                {
                    timeDelayChase -= Time.deltaTime;
                }
                // After 15 seconds of chasing, the boss hides again, but only once the player is
                // more than 15 units away; until then it keeps chasing with the timer at 0.
                if(timeDelayChase <= 0 && distanceToPlayer > 15)
                {
                    timeDelaySpawn = 5f;
                    myPocongState = PocongState.Dissapear;
                    canRandomPos = true;
                    if (Random.Range(0, 1000) > 800)
                    {
                        randomValue = Random.Range(0, EnemyManager.Instance.candles.Count);
                    }
                    else
                    {
                        randomValue = 0;
                    }
                }
                // When the player is between 2.2 and 10 units away and health is 10 or less, the
                // boss lunges by switching to SpecialMove with 0.5 s of spawn delay. specialMove
                // stays set until a hit or a finished attack clears it, so the lunge cannot repeat
                // before then.
                if (distanceToPlayer > 2.2f && distanceToPlayer < 10f && myEnemy.health <= 10 && !specialMove && !isDamage)
                {
                    timeDelaySpawn = 0.5f;
                    specialMove = true;
                    myPocongState = PocongState.SpecialMove;
                    Audiomanager.PlaySound("AM_Jumpscare", Audiomanager.audioListen.transform);
                    canRandomPos = true;
                }
                else if (distanceToPlayer < 2.2f)
                {
                    Idamageable _actor = mainPlayer.GetComponent<Idamageable>();
                    // isAttacking keeps later frames from starting a second attack while the first
                    // coroutine runs.
                    if (_actor != null && !isAttacking && !isDamage && !EnemyManager.pocongDead)
                    {
                        StartCoroutine(DelayAttackAnim(_actor));
                    }
                }
            }
        }
        else if(myPocongState == PocongState.TurningOff)
        {
            DelayTurnOffCandle();
            // Keeps facing the candle while the isOff animation flag is up.
            if (bossAnim.GetBool("isOff") && !isDamage)
            {
                gameObject.transform.LookAt(new Vector3(EnemyManager.Instance.candles[randomValue].transform.position.x, gameObject.transform.position.y, EnemyManager.Instance.candles[randomValue].transform.position.z));
            }
        }
    }

    /// <summary>
    /// Refreshes distanceToPlayer, then lets SetCandlePoint pick the state.
    /// </summary>
    void TurnOffCandleorAttack()
    {
        distanceToPlayer = Vector3.Distance(gameObject.transform.position, mainPlayer.transform.position);
        SetCandlePoint();
    }

    void SetCandlePoint()
    {
        // The first appearance fires once the candle list holds exactly 6 entries: the boss starts
        // chasing, the jump scare plays and a target is rolled. Each loop pass overwrites
        // randomValue, so only the last roll is kept.
        if(EnemyManager.Instance.candles.Count == 6 && !firstTimeAppear)
        {
            myPocongState = PocongState.Chase;
            StartCoroutine(DelayJumpScare());
            for (int i = 0; i < EnemyManager.Instance.candles.Count; i++)
            {
                
                if(Random.Range(0, 1000) > 800)
                {
                    randomValue = Random.Range(0, EnemyManager.Instance.candles.Count);
                }
                else
                {
                    randomValue = 0;
                }
            }
            firstTimeAppear = true;
        }
        else if(firstTimeAppear)
        {
            // Once the spawn delay has run out, the boss is back in play: Chase, or TurningOff if
            // a candle trigger set isTurningOff.
            if(timeDelaySpawn <= 0)
            {
                if (!isTurningOff)
                {
                    myPocongState = PocongState.Chase;
                }
                else if (isTurningOff)
                {
                    myPocongState = PocongState.TurningOff;
                }
            }
            // This check comes after the one above, so on the frame the delay reaches zero the
            // state stays unchanged until the next frame.
            if(timeDelaySpawn > 0)
            {
                if (!specialMove)
                {
                    myPocongState = PocongState.Dissapear;
                }
                else if (specialMove)
                {
                    myPocongState = PocongState.SpecialMove;
                    navEnemy.angularSpeed = 0f;
                }
                timeDelaySpawn -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Runs the 2.8 second candle-out window started in OnTriggerEnter; the window pauses while an
    /// attack is running.
    /// </summary>
    void DelayTurnOffCandle()
    {
        if (!isAttacking)
        {
            if (timeDelayTurnOff > 0)
            {
                timeDelayTurnOff -= Time.deltaTime;
                // The candle is put out only once the animator reaches "Pocong Dissapear" with
                // isOff set; clearing isOff afterwards stops it from happening twice.
                if (bossAnim.GetCurrentAnimatorStateInfo(0).IsName("Pocong Dissapear") && bossAnim.GetBool("isOff") && !isDamage)
                {
                    GameManager.Instance.TurnOnOffCandle(EnemyManager.Instance.candles[randomValue], false, 0f, false);
                    EnemyManager.Instance.RemoveCandleOn(EnemyManager.Instance.candles[randomValue]);
                    bossAnim.SetBool("isOff", false);
                }
            }
            else if (timeDelayTurnOff <= 0 && !isDamage)
            {
                canRandomPos = true;
                myPocongState = PocongState.Dissapear;
                randomValueSound = Random.Range(0,2);
                soundDissapearBoss = true;

                if (Random.Range(0, 1000) > 800)
                {
                    randomValue = Random.Range(0, EnemyManager.Instance.candles.Count);
                }
                else
                {
                    randomValue = 0;
                }
                timeDelaySpawn = 5f;
                isTurningOff = false;
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (myEnemyType == EnemyType.BOSS && !isTurningOff)
        {
            if (col.gameObject.tag == "Candle")
            {
                // The candle must have its first child active and be the current non-zero target;
                // reaching candle 0 does nothing.
                if (col.transform.GetChild(0).gameObject.activeSelf && randomValue != 0)
                {
                    if (col.gameObject == EnemyManager.Instance.candles[randomValue])
                    {
                        timeDelayTurnOff = 2.8f;
                        bossAnim.SetBool("isOff", true);
                        // Setting the destination to its own position stops the agent at the
                        // candle; SetCandlePoint then switches to TurningOff once the spawn delay
                        // is zero.
                        navEnemy.destination = gameObject.transform.position;
                        isTurningOff = true;
                    }
                }
            }
        }
    }

    public void SoundWalkBoss()
    {
        // Footsteps are audible only while the mesh is shown and no dialog or jump scare is up.
        if (gameObject.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled && myEnemyType == EnemyType.BOSS && !UIDialogManager.Instances.UIDialog.activeSelf && !UIMenuManager.Instance.UIJumpScare.activeSelf)
        {
            Audiomanager.PlaySound("EN_Boss_PocongWalk", CameraManager.prevActiveCamera.transform);
        }
    }

    public void SoundAttackBoss()
    {
        Audiomanager.PlaySound("EN_GhostMale", Audiomanager.audioListen.transform);
    }

    public void SoundBlowBoss()
    {
        if (gameObject.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled)
        {
            Audiomanager.PlaySound("EN_Boss_PocongBlow", Audiomanager.audioListen.transform);
        }
    }

    public void SoundHitTaken()
    {
        Audiomanager.PlaySound("EN_Hit", Audiomanager.audioListen.transform);
        // Clears the hit flag set in DelayDamageAnim.
        bossAnim.SetBool("isHit", false);
    }

    public void DissapearWhenDie()
    {
        // Stores the player's position in GameManager.hitPoint, then hides the mesh and disables
        // the agent so the body no longer moves.
        GameManager.hitPoint = PlayerScript.playerTransform.position;
        UIDialogManager.Instances.AssignDialog("ID027-CH001-STG005-N009-T000");
        gameObject.transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
        navEnemy.enabled = false;
    }

    public void TakeDamage(int valueDamage)
    {
        if (myEnemyType == EnemyType.BOSS)
        {
            // A hit counts only when the player stands inside the boss's view cone: with
            // fieldOfViewAngle 90, the player must be within 45 degrees of its forward. Hits are
            // also ignored while the boss is attacking, already hit or hidden.
            Vector3 direction = mainPlayer.transform.position - gameObject.transform.position;
            float angle = Vector3.Angle(direction, gameObject.transform.forward);
            if (angle < fieldOfViewAngle * 0.5f && !isAttacking && !isDamage && gameObject.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled)
            {
                myEnemy.health -= valueDamage;
                StartCoroutine(DelayDamageAnim());
            }
        }
        // At 0 or less health the boss stops and plays its death animation, the doors swap, the
        // follow-up triggers turn on, EnemyManager is told of the death, and obstacleKursi moves
        // to local z 45 with its collider off.
        if (myEnemy.health <= 0)
        {
            navEnemy.speed = 0f;
            bossAnim.SetBool("isDead", true);
            closeDoor.SetActive(true);
            nextDoor.SetActive(false);
            autoTrigger.SetActive(true);
            jumpScareAfterDead.SetActive(true);
            EnemyManager.pocongDead = true;
            EnemyManager.Instance.obstacleKursi.GetComponent<BoxCollider>().enabled = false;
            EnemyManager.Instance.obstacleKursi.transform.localPosition = new Vector3(EnemyManager.Instance.obstacleKursi.transform.localPosition.x, EnemyManager.Instance.obstacleKursi.transform.localPosition.y, 45f);
        }
    }

    void RestartEnemy()
    {
        // Returns to the pre-intro state so SetCandlePoint runs the first appearance again.
        firstTimeAppear = false;
        myEnemy.health = 20;
        timeDelayChase = 15f;
        myPocongState = PocongState.Dissapear;
        canRandomPos = true;
        timeDelaySpawn = 0f;
        timeDelayAttack = 0f;
        navEnemy.enabled = true;
        EnemyManager.pocongDead = false;
        closeDoor.SetActive(false);
        nextDoor.SetActive(true);
        autoTrigger.SetActive(false);
    }

    /// <summary>
    /// isDamage blocks further hits, attacks and lunges for 2 s; after that the boss hides with a
    /// fresh target and a 5 s spawn delay.
    /// </summary>
    IEnumerator DelayDamageAnim()
    {
        bossAnim.SetBool("isHit", true);
        isDamage = true;
        yield return new WaitForSeconds(2f);
        if (Random.Range(0, 1000) > 800)
        {
            randomValue = Random.Range(0, EnemyManager.Instance.candles.Count);
        }
        else
        {
            randomValue = 0;
        }
        randomValueSound = Random.Range(0, 2);
        myPocongState = PocongState.Dissapear;
        soundDissapearBoss = true;
        if (specialMove)
        {
            specialMove = false;
        }
        canRandomPos = true;
        timeDelaySpawn = 5f;
    }

    IEnumerator DelayJumpScare()
    {
        // The jump scare plays at once and the dialog follows 2 s later.
        UIMenuManager.Instance.UIStartJumpScare(1);
        yield return new WaitForSeconds(2f);
        UIDialogManager.Instances.AssignDialog("ID026-CH001-STG005-N008-T000");
    }

    /// <summary>
    /// A 0.5 s wind-up, then 1 damage, then 2 s of recovery before the boss hides with a fresh
    /// target and a 5 s spawn delay.
    /// </summary>
    IEnumerator DelayAttackAnim(Idamageable target)
    {
        bossAnim.SetBool("isAttack", true);
        isAttacking = true;
        yield return new WaitForSeconds(0.5f);
        target.TakeDamage(1);
        // A kill is recorded only when health reaches exactly 0: the jump scare plays and the
        // counter is incremented, sent to analytics and saved to PlayerPrefs under the same key.
        if (GameManager.Instance.player.health == 0)
        {
            UIMenuManager.Instance.UIStartJumpScare(1);
            AnalyticsManager.DeadbyPocongStory++;
            AnalyticsManager.SendData("DeadbyPocongStory", AnalyticsManager.DeadbyPocongStory);
            PlayerPrefs.SetInt("DeadbyPocongStory", AnalyticsManager.DeadbyPocongStory);
        }
        bossAnim.SetBool("isAttack", false);
        yield return new WaitForSeconds(2f);
        if (Random.Range(0, 1000) > 800)
        {
            randomValue = Random.Range(0, EnemyManager.Instance.candles.Count);
        }
        else
        {
            randomValue = 0;
        }
        myPocongState = PocongState.Dissapear;
        randomValueSound = Random.Range(0, 2);
        soundDissapearBoss = true;
        specialMove = false;
        canRandomPos = true;
        timeDelaySpawn = 5f;
    }
}
