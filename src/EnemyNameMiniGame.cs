/// <summary>
/// Two mini-game enemy names: KUNTI and ACTIVATOR.
/// </summary>
public enum EnemyNameMiniGame
{
    KUNTI,
    ACTIVATOR
}
