using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program anew for each test, with the scenes and assets that example/ registers.
/// </summary>
public abstract class GameTest
{
    protected static readonly CardColor[] Hand = { CardColor.yellow, CardColor.blue, CardColor.green, CardColor.red };
    protected PhotonPlayer bob;

    protected GameTest()
    {
        Host.Reset();
        PhotonServer.Reset();
        GameTypes.Instance.Selected = GameType.Classic;
        GameEnds.Instance.Selected = GameEnd.Round5;
        Scenes.goToQuickPlay = false;
        Scenes.Register();
    }

    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

    protected static T Find<T>() where T : Object { return Object.FindObjectsOfType<T>().FirstOrDefault(); }

    /// <summary>The token on top of its pile, the one under the mouse there.</summary>
    protected static TokenScript TopToken()
    {
        return Object.FindObjectsOfType<TokenScript>().OrderByDescending(t => t.transform.position.y).First();
    }

    protected static void Frames(int count) { Host.Until(() => false, count); }

    protected static void Boot()
    {
        SceneManager.LoadScene("Startup");
        Host.Until(() => Scene == "MainMenu");
        Host.Frame();
    }

    /// <summary>From the menu into a game with Bob.</summary>
    protected GameScript Join(GameType type = GameType.Classic, GameEnd end = GameEnd.Round5)
    {
        Boot();
        Find<GameTypeDropdown>().dropdown.value = (int)type;
        Find<GameEndDropdown>().dropdown.value = (int)end;
        Scenes.Press("Play");
        Host.Until(() => PhotonNetwork.room != null);
        bob = PhotonServer.AddPlayer("Bob");
        Host.Until(() => Scene == "Game");
        Host.Frame();
        return GameScript.instance;
    }

    /// <summary>The hand's animation events as the animator fires them; the first turn begins.</summary>
    protected static TurnManager StartRound(GameScript game)
    {
        game.hand.AnimateCards();
        game.hand.SpawnTokens();
        Host.Until(() => game.turnPanel.gameObject.activeSelf);
        Frames(10);
        return game.GetComponent<TurnManager>();
    }

    /// <summary>Places the board's colours (16 of "-YBGR", index x*4+z) on the free fields, as placed moves.</summary>
    protected static void Place(GameScript game, string board)
    {
        for (int i = 0; i < 16; i++)
            if (board[i] != '-' && game.desk.GetField(i).IsAvailable())
                game.OnTokenPlaced(game.desk.GetField(i), (CardColor)"-YBGR".IndexOf(board[i]));
    }

    protected static void Press(Vector3 world) { Host.MoveMouse(Camera.main.WorldToScreenPoint(world)); Host.Press(); Host.Frame(); }

    protected static void Release(Vector3 world)
    {
        Host.MoveMouse(Camera.main.WorldToScreenPoint(world));
        Host.Frame();
        Host.Release();
        Host.Frame();
    }
}
