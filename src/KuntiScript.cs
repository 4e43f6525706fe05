/*
 * Drives a single ghost enemy through a two-state loop that Update runs each frame while the fade
 * animator is idle, the player is alive and the battery, next-stage and escape-ending screens are
 * hidden. In DISSAPEAR the enemy's mesh is hidden while a spawn delay counts down. When the delay
 * runs out, the mesh is shown, the enemy is placed near the player or at a stage spawn point, and
 * it switches to CHASE, walking straight at the player. The inAction flag freezes chasing while an
 * attack or damage animation plays, and Dissapear clears it and returns the enemy to hiding. The
 * restart event and the escape-room manager reset its state and timers from outside.
 */
using UnityEngine;

public class KuntiScript : MonoBehaviour, Idamageable
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one other scripts reach.
    /// </summary>
    public static KuntiScript Instance;

    public KuntiState myKuntiState;
    public EnemyType myEnemyType;

    int SpawnRandomX, SpawnRandomZ;
    public float timerDelaySpawn, timerDelayChase, speedMove;
    /// <summary>
    /// The visibility of the SkinnedMeshRenderer on child index 1 serves as the enemy's "present"
    /// flag: spawn, attack and damage checks all read or set it.
    /// </summary>
    Animator animKunti;
    public bool inAction;

    public Transform spawnPoint;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        inAction = false;
        animKunti = base.gameObject.GetComponent<Animator>();
        if (GameController.CurSCene == GAME_SCENE.INGAME)
        {
            // The int overload of Random.Range excludes the maximum, so this gives a whole number
            // of seconds from 5 to 9.
            timerDelaySpawn = Random.Range(5, 10);
        }
        else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {
            // In the escape room the first appearance waits for the full timer of the current
            // stage.
            timerDelaySpawn = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer;
        }
        timerDelayChase = 10f;

        // Subscribes to the shared restart event, so RestartKunti runs whenever that event is
        // raised.
        EventManager.onRestart += RestartKunti;
    }

    void Update()
    {
        if(GameController.CurSCene == GAME_SCENE.INGAME || GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {
            if ((UIMenuManager.Instance.FadeInfadeOut.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle")) && GameManager.Instance.player.health > 0 && !UIMenuManager.Instance.UIBattery.activeSelf && !UIMenuManager.Instance.UINextMiniGame.activeSelf && !UIMenuManager.Instance.UIEndingEscapeRoom.activeSelf)
            {
                StateKunti();
            }
        }
    }

    void RestartKunti()
    {
        inAction = false;
        myKuntiState = KuntiState.DISSAPEAR;
        if (GameController.CurSCene == GAME_SCENE.INGAME)
        {
            // In the story scene the object is deactivated, which also stops Update until
            // something else activates it again.
            base.gameObject.SetActive(false);
            timerDelaySpawn = Random.Range(5, 10);
        }
        else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {
            base.gameObject.SetActive(true);
            timerDelaySpawn = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer;
        }
    }

    void StateKunti()
    {
        switch (myKuntiState)
        {
            case KuntiState.DISSAPEAR:
            DelaySpawn();
            break;

            case KuntiState.CHASE:
            DelayChase();
            break;
        }
    }

    /// <summary>
    /// Picks a side offset along world X and a distance along the player's facing direction, and
    /// places the enemy at ground height 0.
    /// </summary>
    void RandomSpawn()
    {
        // Values are -1 to 19, so only -1 counts as negative; a 0 matches neither branch below and
        // stays 0, leaving the enemy on the player's line on that axis.
        SpawnRandomX = Random.Range(-1, 20);
        SpawnRandomZ = Random.Range(-1, 20);

        if (GameController.CurSCene == GAME_SCENE.INGAME)
        {
            if (SpawnRandomX > 0)
            {
                // In the story scene a positive roll is replaced by an offset of 15 to 19 units.
                SpawnRandomX = Random.Range(15, 20);
            }
            else if (SpawnRandomX < 0)
            {
                SpawnRandomX = Random.Range(-15, -20);
            }

            if (SpawnRandomZ > 0)
            {
                SpawnRandomZ = Random.Range(15, 20);
            }
            else if (SpawnRandomZ < 0)
            {
                SpawnRandomZ = Random.Range(-15, -20);
            }
        }
        else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
        {
            if (SpawnRandomX > 0)
            {
                // The escape room uses a closer ring: a positive roll becomes 5 to 9 units.
                SpawnRandomX = Random.Range(5, 10);
            }
            else if (SpawnRandomX < 0)
            {
                SpawnRandomX = Random.Range(-5, -10);
            }

            if (SpawnRandomZ > 0)
            {
                SpawnRandomZ = Random.Range(5, 10);
            }
            else if (SpawnRandomZ < 0)
            {
                SpawnRandomZ = Random.Range(-5, -10);
            }
        }

        // X is a world-space offset, while Z is applied along the player's forward vector, so a Z
        // of 7 puts the enemy 7 units in front of wherever the player faces.
        base.gameObject.transform.position =
            new Vector3(PlayerScript.playerTransform.position.x + SpawnRandomX, 0, PlayerScript.playerTransform.position.z) + PlayerScript.playerTransform.forward * SpawnRandomZ;
    }

    void DelaySpawn()
    {
        if (timerDelaySpawn > 0)
        {
            // The mesh is hidden every frame the delay is still running.
            base.gameObject.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled = false;
            if (GameController.CurSCene == GAME_SCENE.INGAME)
            {
                timerDelaySpawn -= Time.deltaTime;
            }
            else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
            {
                // In the escape room the countdown pauses while a dialog or tutorial is open, and
                // stops once the stage timer has dropped below zero.
                if (!UIDialogManager.Instances.UIDialog.activeSelf && MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer >= 0f && !UIMenuManager.Instance.UITutorialParent.activeSelf)
                {
                    timerDelaySpawn -= Time.deltaTime;
                }
            }
        }
        else if (timerDelaySpawn <= 0)
        {
            // The delay has run out: the enemy becomes visible, starts chasing and plays the
            // jumpscare sound in the same frame.
            base.gameObject.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled = true;
            myKuntiState = KuntiState.CHASE;
            Audiomanager.PlaySound("AM_Jumpscare", Audiomanager.audioListen.transform);
            if (GameController.CurSCene == GAME_SCENE.INGAME)
            {
                RandomSpawn();
                // Only the story scene rearms the spawn delay here; in the escape room it is
                // rearmed by RestartKunti or by the stage change coroutine.
                timerDelaySpawn = Random.Range(5, 10);
            }
            else if(GameController.CurSCene == GAME_SCENE.MINIGAMES)
            {
                // A stage that supplies a spawn point places the enemy exactly there; without one
                // it falls back to a random spot near the player.
                if(spawnPoint != null)
                {
                    base.gameObject.transform.position = spawnPoint.position;
                    base.gameObject.transform.rotation = spawnPoint.rotation;
                }
                else
                {
                    RandomSpawn();
                }
            }
        }
    }

    //Chasing
    void DelayChase()
    {
        // While an attack or damage animation is playing, the enemy neither moves nor counts down.
        if (!inAction)
        {
            if (timerDelayChase > 0)
            {
                if (GameController.CurSCene == GAME_SCENE.INGAME)
                {
                    speedMove = 5f;
                }
                else if(GameController.CurSCene == GAME_SCENE.MINIGAMES)
                {
                    speedMove = 6f;
                }
                // Facing the player first means the local forward Translate moves the enemy
                // straight toward them at speedMove units per second.
                base.gameObject.transform.LookAt(PlayerScript.playerTransform);
                base.gameObject.transform.Translate(0, 0, speedMove * Time.deltaTime);
                if (GameController.CurSCene == GAME_SCENE.INGAME)
                {
                    // The chase only times out in the story scene; in the escape room it lasts
                    // until Dissapear or a restart changes the state.
                    timerDelayChase -= Time.deltaTime;
                }
            }
            else if (timerDelayChase <= 0 && GameController.CurSCene == GAME_SCENE.INGAME)
            {
                base.gameObject.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled = false;
                timerDelayChase = 10f;
                myKuntiState = KuntiState.DISSAPEAR;
            }
        }
    }

    /// <summary>
    /// Puts the enemy back into hiding and clears both animator flags, so the next spawn starts
    /// from a neutral animation state.
    /// </summary>
    public void Dissapear()
    {
        base.gameObject.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled = false;
        timerDelayChase = 10f;
        myKuntiState = KuntiState.DISSAPEAR;
        inAction = false;
        animKunti.SetBool("isAttack", false);
        animKunti.SetBool("isDamage", false);
    }

    public void TakeDamage(int damage)
    {
        // Damage only registers while the enemy is visible and not already in an attack or damage
        // animation; the damage amount is not used.
        if(base.gameObject.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled == true && !inAction)
        {
            inAction = true;
            speedMove = 0f;
            animKunti.SetBool("isDamage", true);
            Audiomanager.PlaySound("EN_KuntiDamage", Audiomanager.audioListen.transform);
        }
    }
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player" && base.gameObject.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled == true)
        {
            // Contact is ignored while the loading-tips screen is showing.
            if(!UIMenuManager.Instance.UILoadingTips.activeSelf){
                Idamageable damageable = col.gameObject.GetComponent<Idamageable>();
                // inAction makes each contact count once: further triggers do nothing until
                // Dissapear clears it.
                if (damageable != null && !inAction)
                {
                    inAction = true;
                    speedMove = 0f;
                    animKunti.SetBool("isAttack", true);
                    Audiomanager.PlaySound("EN_GhostFemale", Audiomanager.audioListen.transform);
                    if (GameController.CurSCene == GAME_SCENE.INGAME)
                    {
                        damageable.TakeDamage(1);
                    } else if (GameController.CurSCene == GAME_SCENE.MINIGAMES)
                    {
                        // A hit costs 1 health in the story scene and 3 in the escape room.
                        damageable.TakeDamage(3);
                    }
                    // When the hit leaves the player at zero health, the jumpscare starts and a
                    // per-mode death counter is incremented, sent to analytics and stored in
                    // PlayerPrefs under the same key.
                    if(GameManager.Instance.player.health <= 0){
                        UIMenuManager.Instance.UIStartJumpScare(0);
                        if (GameController.CurSCene == GAME_SCENE.INGAME){
                            AnalyticsManager.DeadbyKuntiStory++;
                            AnalyticsManager.SendData("DeadbyKuntiStory", AnalyticsManager.DeadbyKuntiStory);
                            PlayerPrefs.SetInt("DeadbyKuntiStory", AnalyticsManager.DeadbyKuntiStory);
                        } else if (GameController.CurSCene == GAME_SCENE.MINIGAMES){
                            AnalyticsManager.DeadbyKuntiTimeOut++;
                            AnalyticsManager.SendData("DeadbyKuntiTimeOut", AnalyticsManager.DeadbyKuntiTimeOut);
                            PlayerPrefs.SetInt("DeadbyKuntiTimeOut", AnalyticsManager.DeadbyKuntiTimeOut);
                        }
                        
                    }
                }
            }
            
        }
    }
}
