/// <summary>
/// Four states: Dissapear, SpecialMove, Chase and TurningOff.
/// </summary>
public enum PocongState
{
    Dissapear,
    SpecialMove,
    Chase,
    TurningOff
}
