/*
 * Runs the sight-and-chase logic for KUNTI and TUYUL enemies. Each frame, Update first runs a
 * sight check that sets distanceToPlayer and myEnemyState. StateEnemy then acts on that state
 * through EnemyManager.MoveEnemy: in Chase the enemy follows the player and strikes within 3
 * units. KUNTI walks home in Back and turns back to its start rotation in Idle. TUYUL wanders
 * among four waypoints picked at random. For other types, only TakeDamage does anything.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyScript : MonoBehaviour, Idamageable
{
    public EnemyClass myEnemy;
    NavMeshAgent navEnemy;
    Vector3 startPos;
    /// <summary>
    /// Exactly four slots, filled in Start from the first four children of parentWayPoint.
    /// </summary>
    GameObject[] wayPoints = new GameObject[4];
    public GameObject mainPlayer;
    public float distanceToPlayer;
    public GameObject parentWayPoint;
    public EnemyState myEnemyState;
    public float fieldOfViewAngle;
    public int randomValue;
    RaycastHit hit;
    float timeDelayAttack;
    public EnemyType myEnemyType;
    Quaternion startRot;

    void Start ()
    {
        EventManager.onRestart += RestartEnemy;
        startRot = gameObject.transform.rotation;
        timeDelayAttack = 0;
        // KUNTI and TUYUL start with 3 health; other types keep the value set in myEnemy.
        if(myEnemyType == EnemyType.KUNTI || myEnemyType == EnemyType.TUYUL) myEnemy.health = 3;
        startPos = gameObject.transform.position;
        myEnemyState = EnemyState.Idle;
        navEnemy = gameObject.GetComponent<NavMeshAgent>();
        if(myEnemyType == EnemyType.TUYUL)
        {
            for (int i = 0; i < wayPoints.Length; i++)
            {
                wayPoints[i] = parentWayPoint.transform.GetChild(i).gameObject;
            }
            randomValue = Random.Range(0, wayPoints.Length);
        }
    }

    void Update()
    {
        if(myEnemyType == EnemyType.KUNTI) {
            EnemySightNotPatrol(gameObject.transform.position, mainPlayer.transform.position);
            StateEnemy();
        } else if(myEnemyType == EnemyType.TUYUL) {
            EnemySightPatrol(gameObject.transform.position, mainPlayer.transform.position);
            StateEnemy();
        }
    }

    void StateEnemy()
    {
        if(myEnemyState == EnemyState.Chase) {
            EnemyManager.Instance.MoveEnemy(navEnemy, mainPlayer.transform.position);
            if(distanceToPlayer < 3f) {
                gameObject.transform.LookAt(new Vector3(mainPlayer.transform.position.x, gameObject.transform.position.y, mainPlayer.transform.position.z));
                Idamageable player = mainPlayer.GetComponent<Idamageable>();
                if(player != null) {
                    // A hit sets a 4-second cooldown, which counts down only while the player is
                    // within 3 units. Beyond 5 units it is cleared, so the next approach strikes
                    // at once. Between 3 and 5 units it keeps its value.
                    if(timeDelayAttack <= 0) {
                        timeDelayAttack = 4f;
                        player.TakeDamage(1);
                    }
                    if(timeDelayAttack > 0) timeDelayAttack -= Time.deltaTime;
                }
            } else if(distanceToPlayer > 5f) timeDelayAttack = 0f;
        } else if(myEnemyState == EnemyState.Back && myEnemyType == EnemyType.KUNTI) {
            timeDelayAttack = 0;
            EnemyManager.Instance.MoveEnemy(navEnemy, startPos);
        } else if(myEnemyState == EnemyState.Idle && myEnemyType == EnemyType.KUNTI) { //Untuk kuntilanak berdiri setelah kembali
            gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, startRot, 5f * Time.deltaTime);
        }
    }

    void EnemySightNotPatrol(Vector3 fromObj, Vector3 toObj)
    {
        distanceToPlayer = Vector3.Distance(fromObj, toObj);
        // Within 10 units but outside the field of view, the state is left as it was, so a chase
        // already under way continues.
        if(distanceToPlayer < 10) {
            Vector3 targetDir = mainPlayer.transform.position - gameObject.transform.position;
            float angleToPlayer = (Vector3.Angle(targetDir, gameObject.transform.forward));
            // Half the angle is used because the field of view is centred on forward; for example,
            // 90 accepts players up to 45 degrees off straight ahead.
            if(angleToPlayer < fieldOfViewAngle * .5f) {
                // The ray reaches 5 units. A wall hit keeps an Idle enemy idle; any other hit, or
                // no hit at all, starts the chase. Once chasing, a wall in between does not end
                // it.
                if(Physics.Raycast(gameObject.transform.position, targetDir.normalized, out hit, 5)) {
                    if(hit.collider.tag == "Wall" && myEnemyState == EnemyState.Idle) myEnemyState = EnemyState.Idle;
                    else myEnemyState = EnemyState.Chase;
                } else myEnemyState = EnemyState.Chase;
            } 
        } else {
            // Beyond 10 units the enemy heads home, and within 0.3 units of startPos it counts as
            // home.
            if(Vector3.Distance(gameObject.transform.position, startPos) < 0.3f) {
                myEnemyState = EnemyState.Idle;
                navEnemy.stoppingDistance = 3; //this value for attack distance
            } else {
                navEnemy.stoppingDistance = 1;
                myEnemyState = EnemyState.Back;
            }
        }
    }

    void EnemySightPatrol(Vector3 fromObj, Vector3 toObj)
    {
        distanceToPlayer = Vector3.Distance(fromObj, toObj);
        if(distanceToPlayer < 10) {
            Vector3 targetDir = mainPlayer.transform.position - gameObject.transform.position;
            float angleToPlayer = (Vector3.Angle(targetDir, gameObject.transform.forward));
            if(angleToPlayer < fieldOfViewAngle * .5f) {
                if(Physics.Raycast(gameObject.transform.position, targetDir.normalized, out hit, 5)) {
                    // A wall hit only sets the patrol destination; if the state is already Chase,
                    // StateEnemy overrides it with the player's position in the same frame.
                    if(hit.collider.tag == "Wall") MovePatrol();
                    else myEnemyState = EnemyState.Chase;
                } else myEnemyState = EnemyState.Chase;
            }
            if(myEnemyState != EnemyState.Chase) MovePatrol();
        } else {
            // StateEnemy acts on Back only for KUNTI, so a TUYUL in Back just keeps patrolling.
            myEnemyState = EnemyState.Back;
            MovePatrol();
        }
    }

    void MovePatrol()
    {
        EnemyManager.Instance.MoveEnemy(navEnemy, wayPoints[randomValue].transform.position);
        // On arrival within 0.5 units a new index from 0 to 3 is drawn, and it may be the same one
        // again.
        if(Vector3.Distance(gameObject.transform.position, wayPoints[randomValue].transform.position) < 0.5f) randomValue = Random.Range(0, wayPoints.Length);
    }

    public void TakeDamage(int valueDamage)
    {
        // POCONGBOSS takes no damage; a hit on any other type also sets a 3-second attack
        // cooldown.
        if(myEnemyType != EnemyType.POCONGBOSS) {
            myEnemy.health -= valueDamage;
            timeDelayAttack = 3;
        }
        if(myEnemy.health <= 0) Debug.Log("enemy mati");
    }

    void RestartEnemy()
    {
        if(myEnemyType == EnemyType.KUNTI || myEnemyType == EnemyType.TUYUL) {
            timeDelayAttack = 0;
            myEnemyState = EnemyState.Idle;
            gameObject.transform.position = startPos;
            gameObject.transform.rotation = startRot;
        }
    }
}
