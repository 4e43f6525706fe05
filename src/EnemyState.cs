/// <summary>
/// Three enemy states: Idle, Chase and Back.
/// </summary>
public enum EnemyState
{
    Idle,
    Chase,
    Back
}
