/// <summary>
/// Serializable holder of an enemy's integer health, so Unity can save it.
/// </summary>
[System.Serializable]
public class EnemyClass
{
    public int health;
}
