/// <summary>
/// Four enemy kinds: KUNTI, TUYUL, POCONGBOSS and BOSS.
/// </summary>
public enum EnemyType
{
    KUNTI,
    TUYUL,
    POCONGBOSS,
    BOSS
}
