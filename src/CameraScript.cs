/*
 * Moves a camera each frame according to its type and puts it back at its start pose on restart.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    public CAMERA_TYPE _type;
    public Vector3 offset;
    public Transform target;

    Vector3 startpos;
    Quaternion startrot;

    void Start()
    {
        EventManager.onRestart += RestartCamera;
        // Every camera writes itself here in Start, so the one that starts last becomes
        // CameraManager's first previous camera.
        CameraManager.prevActiveCamera = this.gameObject.GetComponent<Camera>();
        startpos = gameObject.transform.position;
        startrot = gameObject.transform.rotation;
    }

	void Update ()
	{
        switch(_type) {
            case CAMERA_TYPE.FOLLOW:
                // The factor is 2 × deltaTime, so at 60 fps about 3.3% of the remaining distance
                // to player plus offset is closed each frame.
                gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, PlayerScript.playerTransform.position + offset, 2 * Time.deltaTime);
                break;
            case CAMERA_TYPE.LOOK_AT:
                gameObject.transform.LookAt(PlayerScript.headPlayer);
                break;   
        }
	}

    void RestartCamera()
    {
        gameObject.transform.position = startpos;
        gameObject.transform.rotation = startrot;
    }
}
