/// <summary>
/// Names two camera modes: FOLLOW and LOOK_AT.
/// </summary>
public enum CAMERA_TYPE
{
    FOLLOW,
    LOOK_AT
}
