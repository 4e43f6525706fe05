/*
 * Switches to this zone's camera when the player enters the trigger, and turns the flashlight's
 * volumetric beam off or on according to DisableBeam.
 */
using UnityEngine;

public class CameraCollider : MonoBehaviour {

    public Camera _cam;
    public bool DisableBeam;

    void Start () {
    }

    void OnTriggerEnter(Collider col) {
        if(col.CompareTag("Player")) {
            if(DisableBeam) PlayerScript.Instance.LightHp.GetComponent<VLB.VolumetricLightBeam>().enabled = false;
            else PlayerScript.Instance.LightHp.GetComponent<VLB.VolumetricLightBeam>().enabled = true;
            CameraManager.Instance.ChangeCamera(_cam);
        }
    }

    void Update () {
        
    }
}
