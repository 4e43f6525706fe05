/*
 * Keeps one active camera: ChangeCamera enables the new camera and its CameraScript, disables the
 * previous ones, and records the new camera as prevActiveCamera.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

    public static CameraManager Instance;
    public static Camera ActiveCamera;
    public static Camera prevActiveCamera;

    void Awake () {
        Instance = this;
    }

    public void ChangeCamera (Camera cam) {
        // Entering the current camera's zone again does nothing.
        if(prevActiveCamera != cam) {
            ActiveCamera = cam;
            ActiveCamera.gameObject.GetComponent<CameraScript>().enabled = true;
            ActiveCamera.enabled = true;

            prevActiveCamera.gameObject.GetComponent<CameraScript>().enabled = false;
            prevActiveCamera.enabled = false;
            prevActiveCamera = cam;
        }
    }
}
