/// <summary>
/// Serializable struct holding a single float timer for mini games.
/// </summary>
[System.Serializable]
public struct MiniGamesStruct
{
    public float timer;
}
