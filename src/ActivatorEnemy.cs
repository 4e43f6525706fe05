/*
 * Wakes a dormant enemy after a delay and returns it to its start on restart. Start records the
 * enemy's pose and whether its Animator began enabled. Touching an object tagged Player starts
 * DelayActive, and so does enabling this object during stage 39 or 47. After DelayValue seconds,
 * DelayActive turns on the NavMeshAgent and the Animator. Restart is subscribed to
 * EventManager.onRestart in OnEnable; it cancels pending delays, restores the Animator's initial
 * state, turns off the agent and puts the enemy back in its recorded pose.
 */
using System.Collections;
using UnityEngine;

public class ActivatorEnemy : MonoBehaviour {

    public GameObject enemy;
    Vector3 startPosEnemy;
    Quaternion startRotEnemy;
    bool CekActiveAnim;
    public float DelayValue;

    void Start() {
        // Together with the next line, this copies the Animator's starting enabled flag into
        // CekActiveAnim, which Restart uses later.
        if (enemy.GetComponent<Animator>().enabled) CekActiveAnim = true;
        if (!enemy.GetComponent<Animator>().enabled) CekActiveAnim = false;
        startRotEnemy = enemy.transform.rotation;
        startPosEnemy = enemy.transform.position;
    }

    void OnEnable () {
        // Removed first, so enabling the object again does not subscribe it twice.
        EventManager.onRestart -= Restart;
        EventManager.onRestart += Restart;
        if(MiniGamesManager.instance.currentStage == 39 || MiniGamesManager.instance.currentStage == 47) StartCoroutine(DelayActive(DelayValue));
    }

    void OnTriggerEnter(Collider col) {
        if(col.gameObject.tag == "Player") StartCoroutine(DelayActive(DelayValue));
    }

    IEnumerator DelayActive (float delay) {
        yield return new WaitForSeconds(delay);
        enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        enemy.GetComponent<Animator>().enabled = true;
    }

    private void Restart() {
        // A delay still pending from before the restart would wake the enemy without new contact.
        StopAllCoroutines();
        if(CekActiveAnim) enemy.GetComponent<Animator>().enabled = true;
        else enemy.GetComponent<Animator>().enabled = false;
        enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        enemy.transform.position = startPosEnemy;
        enemy.transform.rotation = startRotEnemy;
    }

}
