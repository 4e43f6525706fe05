/// <summary>
/// Three mini-game enemy kinds: PATROL, CHASE and STATIC.
/// </summary>
public enum EnemyTipeMiniGame
{
    PATROL,
    CHASE,
    STATIC
}
