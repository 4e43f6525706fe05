/// <summary>
/// Two states: DISSAPEAR and CHASE.
/// </summary>
public enum KuntiState
{
    DISSAPEAR,
    CHASE
}
