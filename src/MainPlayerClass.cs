/// <summary>
/// Serializable player values: speed as a float and health as an int.
/// </summary>
[System.Serializable]
public class MainPlayerClass
{
    public float speed;
    public int health;
}
