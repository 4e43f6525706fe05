/*
 * Drives the enemies of the escape-room mini-game according to their type. PATROL enemies walk the
 * children of wayPointParent in order. CHASE enemies follow the player, and for KUNTI the
 * animator's isActive flag follows the agent's state. The STATIC ACTIVATOR turns to face the
 * player within 10 units and plays a jump-scare sound once. While the next-mini-game UI or the
 * ending UI is showing, patrol and chase enemies lose their agent and Animator. Restart resets the
 * pose, the waypoint and the components that began enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class EnemyMiniGame : MonoBehaviour
{
    public EnemyTipeMiniGame myTipe;
    public EnemyNameMiniGame myName;
    public List<Transform> points = new List<Transform>();
    public GameObject wayPointParent;
    Animator enemyAnimMiniGame;
    NavMeshAgent nav;
    int indexTarget;
    bool startJumpScareStatic;
    /// <summary>
    /// These record whether the agent and the Animator began enabled, so Restart turns back on only
    /// what was on at the start.
    /// </summary>
    bool enableNavFirstTime;
    bool enableAnimFirstTime;
    Vector3 startPos;
    Quaternion startRot;

    void Start()
    {
        EventManager.onRestart += Restart;
        startPos = gameObject.transform.position;
        startRot = gameObject.transform.rotation;
        if(myTipe == EnemyTipeMiniGame.PATROL) {
            enemyAnimMiniGame = gameObject.GetComponent<Animator>();
            indexTarget = 0;
            nav = gameObject.GetComponent<NavMeshAgent>();

            for (int i = 0; i < wayPointParent.transform.childCount; i++)
            {
                points.Add(wayPointParent.transform.GetChild(i).gameObject.transform);
            }
            if(nav.enabled) enableNavFirstTime = true;
            if(enemyAnimMiniGame.enabled) enableAnimFirstTime = true;
        } else if(myTipe == EnemyTipeMiniGame.CHASE) {
            enemyAnimMiniGame = gameObject.GetComponent<Animator>();
            nav = gameObject.GetComponent<NavMeshAgent>();
            if(nav.enabled) enableNavFirstTime = true;
            if(enemyAnimMiniGame.enabled) enableAnimFirstTime = true;
        }
    }

    void Update()
    {
        if(!UIMenuManager.Instance.UINextMiniGame.activeSelf && !UIMenuManager.Instance.UIEndingEscapeRoom.activeSelf) {
            if(myTipe == EnemyTipeMiniGame.PATROL) {
                MovePatrol();
                SetNextPoint();
            } else if(myTipe == EnemyTipeMiniGame.CHASE) {
                // Once the KUNTI spawn delay reaches zero, this chasing enemy hides itself;
                // Restart makes it active again.
                if(KuntiScript.Instance.timerDelaySpawn <= 0 && myName == EnemyNameMiniGame.KUNTI) gameObject.SetActive(false);
                if(nav.enabled) {
                    // Checked first so the chase music is not restarted every frame.
                    if(!AudioController.IsPlaying("AM_HighTensRun")) Audiomanager.PlayMusic("AM_HighTensRun");
                    if(myName == EnemyNameMiniGame.KUNTI)
                    {
                        if(!enemyAnimMiniGame.GetBool("isActive")) enemyAnimMiniGame.SetBool("isActive", true);
                    }
                    // While the attack flag is set, the destination stops tracking the player.
                    if(!enemyAnimMiniGame.GetBool("isAttack")) nav.destination = PlayerScript.playerTransform.position;
                } else if(!nav.enabled && myName == EnemyNameMiniGame.KUNTI) {
                    if(enemyAnimMiniGame.GetBool("isActive")) enemyAnimMiniGame.SetBool("isActive", false);
                }
            } else if(myTipe == EnemyTipeMiniGame.STATIC && myName == EnemyNameMiniGame.ACTIVATOR) {
                // The sound plays only once; it plays again only after Restart clears
                // startJumpScareStatic.
                if(Vector3.Distance(gameObject.transform.position, PlayerScript.playerTransform.position) < 10) {
                    gameObject.transform.LookAt(PlayerScript.playerTransform);
                    if(!startJumpScareStatic) {
                        Audiomanager.PlaySound("AM_Jumpscare", Audiomanager.audioListen.transform);
                        startJumpScareStatic = true;
                    }
                }
            }
        } else {
            if(myTipe == EnemyTipeMiniGame.CHASE || myTipe == EnemyTipeMiniGame.PATROL) {
                nav.enabled = false;
                enemyAnimMiniGame.enabled = false;
            }
        }
    }

    void MovePatrol()
    {
        if(nav.enabled) nav.destination = points[indexTarget].position;
    }

    void SetNextPoint()
    {
        // Moves on when the enemy is within 0.6 units of the current point. With 3 points,
        // reaching index 2 makes it 3, which wraps to 0. With 1 point, the index goes to 1 and is
        // reset to 0, and the agent and Animator stop, so the patrol ends there.
        if (Vector3.Distance(gameObject.transform.position, points[indexTarget].position) < 0.6f && indexTarget != points.Count) {
            indexTarget++;
            if(indexTarget == points.Count && points.Count > 1) indexTarget = 0;
            else if(indexTarget == points.Count && points.Count == 1) {
                indexTarget = 0;
                nav.enabled = false;
                enemyAnimMiniGame.enabled = false;
            }
        }
    }

    void OnTriggerEnter (Collider col) {
        if(col.gameObject.tag == "Player" && !UIMenuManager.Instance.UINextMiniGame.activeSelf) {
            if(myTipe == EnemyTipeMiniGame.PATROL || myTipe == EnemyTipeMiniGame.CHASE) {
                enemyAnimMiniGame.SetBool("isAttack", true);
                Audiomanager.PlaySound("EN_GhostFemale", Audiomanager.audioListen.transform);
            }
            // The damage and the jump scare below apply to every type that touches the player,
            // STATIC included.
            col.GetComponent<PlayerScript>().TakeDamage(3);
            // KUNTI gets jump scare 0. Every other name gets jump scare 1 and increments
            // DeadbyPocongEscapeRoom, which is sent and stored in PlayerPrefs under the same key.
            if(myName == EnemyNameMiniGame.KUNTI) UIMenuManager.Instance.UIStartJumpScare(0);
            else {
                UIMenuManager.Instance.UIStartJumpScare(1);
                AnalyticsManager.DeadbyPocongEscapeRoom +=1;
                AnalyticsManager.SendData("DeadbyPocongEscapeRoom", AnalyticsManager.DeadbyPocongEscapeRoom);
                PlayerPrefs.SetInt("DeadbyPocongEscapeRoom", AnalyticsManager.DeadbyPocongEscapeRoom);
            }
        }
    }

    public void SoundWalkBoss()
    {
        if(GameManager.Instance.player.health > 0 && !UIMenuManager.Instance.UIJumpScare.activeSelf && nav.enabled) Audiomanager.PlaySound("EN_Boss_PocongWalkEscapeRoom", CameraManager.prevActiveCamera.transform);
    }

    public void SoundAttackBoss()
    {
        Audiomanager.PlaySound("EN_GhostMale", Audiomanager.audioListen.transform);
    }

    void Restart()
    {
        gameObject.transform.position = startPos;
        gameObject.transform.rotation = startRot;
        startJumpScareStatic = false;
        indexTarget = 0;
        // nav and enemyAnimMiniGame are fetched only for PATROL and CHASE. For other types both
        // flags stay false, so these lines do nothing.
        if(enableNavFirstTime) nav.enabled = true;
        if(enableAnimFirstTime) enemyAnimMiniGame.enabled = true;

        // Only PATROL and CHASE enemies have an Animator reference, so only they are made active
        // again and have isAttack cleared here.
        if(enemyAnimMiniGame != null) {
            gameObject.SetActive(true);
            enemyAnimMiniGame.SetBool("isAttack", false);
            if(myTipe == EnemyTipeMiniGame.CHASE) {
                enemyAnimMiniGame.SetBool("isAttack", false);
                if(myName == EnemyNameMiniGame.KUNTI) enemyAnimMiniGame.SetBool("isActive", false);
            }
        }
    }
}
