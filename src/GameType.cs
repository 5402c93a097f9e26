/// <summary>
/// Classic, or JackBlack: over 12 points in a round busts the round score to 0.
/// </summary>
public enum GameType
{
    Classic,
    JackBlack
}

/// <summary>
/// The game type picked in the menu; the master writes it into the room.
/// </summary>
public sealed class GameTypes
{
    #region singleton

    GameTypes() { }

    private class Nested
    {
        static Nested() { }

        internal static readonly GameTypes instance = new GameTypes();
    }

    public static GameTypes Instance { get { return Nested.instance; } }

    #endregion

    public GameType Selected = GameType.Classic;
}
