using System.Linq;

/// <summary>
/// When a game ends: after three or five rounds, or once a player's total score reaches 50.
/// The menu's dropdown lists them in this order.
/// </summary>
public enum GameEnd
{
    Round3,
    Round5,
    Score50
}

public sealed class GameEnds
{
    #region singleton

    GameEnds() { }

    private class Nested
    {
        static Nested() { }

        internal static readonly GameEnds instance = new GameEnds();
    }

    public static GameEnds Instance { get { return Nested.instance; } }

    #endregion

    /// <summary>
    /// The game end picked in the menu; the master writes it into the room.
    /// </summary>
    public GameEnd Selected = GameEnd.Round5;

    public string GetTitle(GameEnd gameEnd)
    {
        return LocalizationManager.instance.GetLocalizedValue(gameEnd.ToString());
    }

    /// <summary>
    /// Whether the current room's game end is met by its round or by a player's total score.
    /// </summary>
    public bool ShouldEnd()
    {
        Room room = PhotonNetwork.room;

        switch (room.GetGameEnd())
        {
            case GameEnd.Round3:
                return room.GetRound() >= 3;
            case GameEnd.Round5:
                return room.GetRound() >= 5;
            default:
                return PhotonNetwork.playerList.Any(player => player.GetScore() >= 50);
        }
    }
}
