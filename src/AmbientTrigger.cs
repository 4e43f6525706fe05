/*
 * Re-arms an ambient trigger and resets its optional linked object when the level restarts. Start
 * stores ObjTrigger's pose and subscribes RestartAmbience to EventManager.onRestart. On restart,
 * the trigger's BoxCollider is turned back on and the linked object's Animator is turned off. The
 * linked object also gets its stored pose back. StartDelayOn re-enables the collider after sixty
 * seconds, but only for the AMBIENTSFX type.
 */
using System.Collections;
using UnityEngine;

public class AmbientTrigger : MonoBehaviour
{
    public enum AmbientType
    {
        AMBIENTSPECIFIC,
        AMBIENTSFX,
        AMBIENTBAT,
        JUMPSCARE
    }

    public AmbientType myAmbient;
    public string IdAmbient;
    public GameObject ObjTrigger;
    Vector3 startposObj;
    Quaternion startrotObj;
    
    void Start ()
    {
        if(ObjTrigger != null)
        {
            startposObj = ObjTrigger.transform.position;
            startrotObj = ObjTrigger.transform.rotation; 
        }
        EventManager.onRestart += RestartAmbience;
    }

    void Update () {
        
    }

    public void StartDelayOn()
    {
        StartCoroutine(WaitActiveTrigger());
    }

    void RestartAmbience()
    {
        gameObject.GetComponent<BoxCollider>().enabled = true;
        if(ObjTrigger != null)
        {
            ObjTrigger.GetComponent<Animator>().enabled = false;
            ObjTrigger.transform.position = startposObj;
            ObjTrigger.transform.rotation = startrotObj;
        }
        // Only the object with exactly this name is hidden on restart.
        if(gameObject.name == "AmbientTrigger (3)" && gameObject.activeSelf) gameObject.SetActive(false);
    }

    IEnumerator WaitActiveTrigger()
    {
        if(myAmbient == AmbientType.AMBIENTSFX)
        {   
            // Uses real time, so the sixty seconds still pass when Time.timeScale is slowed or
            // zero.
            yield return new WaitForSecondsRealtime(60f);
            GetComponent<BoxCollider>().enabled = true;
        }
    }
}
