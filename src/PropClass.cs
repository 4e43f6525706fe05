/*
 * Restores a scene prop to its starting state whenever the restart event fires. Start records what
 * needs restoring: the linked enemy's position and rotation when ActivatedEnemyCek is set, the
 * prop's own y and z rotation, and its position for one particular dialog id. RestartProps puts
 * those back and resets the prop's type, collider and first child according to PROP_TYPE.
 */
using UnityEngine;
using UnityEngine.AI;

public class PropClass : MonoBehaviour
{
    [SerializeField] public PROP_TYPE _proptype;
    [SerializeField] public PROP_TYPE _restart_type;
    [SerializeField] public bool JumpScareMiniGame, KeyMiniGames, ActivatedEnemyCek, GeneralDoor, HammerMiniGames;
    [SerializeField] public GameObject ActivatedEnemyObj;
    [SerializeField] public string _dialogId = string.Empty;
    Vector3 startpos;
    Vector3 startPosEnemy;
    Quaternion StartRotEnemy;
    float ypos, zpos;

    void Start()
    {
        EventManager.onRestart += RestartProps;

        if (ActivatedEnemyCek)
        {
            startPosEnemy = ActivatedEnemyObj.transform.position;
            StartRotEnemy = ActivatedEnemyObj.transform.rotation;
        }
        // x is not stored, so a door reset comes back with an x rotation of 0.
        ypos = gameObject.transform.rotation.eulerAngles.y;
        zpos = gameObject.transform.rotation.eulerAngles.z;
        if(_dialogId == "ID011-CH001-STG004-N003-T000")
        {
            startpos = gameObject.transform.position;
        }
    }

    void RestartProps()
    {
        if (ActivatedEnemyCek)
        {
            // An enemy with an Animator is frozen and moved back. Without one, this prop is
            // switched off instead, and the activation step below turns it back on unless it is
            // named "TriggerAuto (9)".
            if (ActivatedEnemyObj.GetComponent<Animator>() != null)
            {
                ActivatedEnemyObj.GetComponent<Animator>().enabled = false;
                ActivatedEnemyObj.GetComponent<NavMeshAgent>().enabled = false;
                ActivatedEnemyObj.transform.position = startPosEnemy;
                ActivatedEnemyObj.transform.rotation = StartRotEnemy;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        if(_dialogId == "ID011-CH001-STG004-N003-T000")
        {
            gameObject.transform.position = startpos;
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        if(!gameObject.activeSelf && gameObject.name != "TriggerAuto (9)")
        {
            gameObject.SetActive(true);
        }
        // FIND and DOORSCENELOCKED restart types overwrite the current type; otherwise an in-level
        // door is rotated back and its collider turned on.
        if(_restart_type == PROP_TYPE.FIND || _restart_type == PROP_TYPE.DOORSCENELOCKED)
        {
            _proptype = _restart_type;
        }
        else if(_proptype == PROP_TYPE.DOORINLEVEL)
        {
            gameObject.transform.rotation = Quaternion.Euler(0f, ypos, zpos);
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        // Candles restart with their first child switched off.
        if(_proptype == PROP_TYPE.CANDLE)
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
        if(_proptype == PROP_TYPE.FIND)
        {
            if (!gameObject.GetComponent<BoxCollider>().enabled)
            {
                gameObject.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

}
