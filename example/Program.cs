// The host program: starts the game at its Startup scene and plays it as a user would, printing the game's own log
// and what its panels show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    static void Main()
    {
        UnityEngine.Random.InitState(8);
        // Register comes first: it sets up the prefabs and the scene builders, among them Startup,
        // that the load below and later scene changes use.
        Scenes.Register();
        SceneManager.LoadScene("Startup");
        Host.Until(() => Scene == "MainMenu");
        Host.Frame();
        Say("MainMenu: picking JackBlack and three rounds, then Play");
        // The menu lists the options in enum order, so the enum's value is the option index:
        // JackBlack is 1, Round3 is 0.
        UnityEngine.Object.FindObjectsOfType<GameTypeDropdown>()[0].dropdown.value = (int)GameType.JackBlack;
        UnityEngine.Object.FindObjectsOfType<GameEndDropdown>()[0].dropdown.value = (int)GameEnd.Round3;
        Scenes.Press("Play");
        Host.Until(() => PhotonNetwork.room != null);
        Say("joined room " + PhotonNetwork.room.Name + "; Bob joins on the service's side");
        // With a second player in the room, the master's LobbyScript loads Game for everyone,
        // which the next line waits for.
        PhotonServer.AddPlayer("Bob");
        Host.Until(() => Scene == "Game");

        // Each pass plays one round; a finished round either brings up a new GameScript or moves
        // to GameEnd, which ends the loop.
        while (Scene == "Game")
        {
            var game = GameScript.instance;
            PlayRound(game);
            Say("Continue");
            Scenes.Press("Continue");
            Host.Until(() => GameScript.instance != game || Scene == "GameEnd");
        }

        Host.Frame();
        Say("GameEnd ranking:");
        var end = UnityEngine.Object.FindObjectsOfType<GameEndScript>()[0];
        // The rows are built inactive, so the loop stops at the first row GameEndScript left
        // hidden, at most four.
        for (int i = 0; i < end.playerTexts.Length && end.playerTexts[i].gameObject.activeSelf; i++)
            Say("  " + (i + 1) + ". " + end.playerTexts[i].text + " " + end.playerScores[i].text);
        Say("Back to main menu");
        Scenes.Press("BackToMainMenu");
        Host.Until(() => Scene == "MainMenu");
        Say("scene: " + Scene + ", in a room: " + (PhotonNetwork.room != null));
        Host.Quit();
    }

    static void PlayRound(GameScript game)
    {
        Host.Frame();
        Say("round " + game.RoundText.text + " | " + game.GameTypeText.text + " | cards: " + string.Join(", ", PhotonNetwork.player.getCardColors()));
        // Cards are dealt first, then the host waits out a limit of 30 with a condition that never
        // holds, and only then are tokens spawned.
        game.hand.AnimateCards();
        Host.Until(() => false, 30);
        game.hand.SpawnTokens();
        var turns = game.GetComponent<TurnManager>();
        // Turns are numbered from 1, so 0 means none seen yet; both fields make each turn and each
        // new message print once.
        int lastTurn = 0;
        string lastAlert = "";
        while (!game.continueButton.activeSelf)
        {
            Host.Frame();
            if (game.messageBox.gameObject.activeSelf && game.messageBox.label.text != lastAlert)
                Say("message box: " + (lastAlert = game.messageBox.label.text));
            // Skips frames until the turn panel shows text for a turn not yet reported.
            if (!game.turnPanel.gameObject.activeSelf || turns.Turn == lastTurn || game.turnPanel.label.text == "") continue;
            lastTurn = turns.Turn;
            Host.Frame();
            Say("turn " + lastTurn + ": " + game.turnPanel.label.text + " (" + game.turnPanel.secondsLabel.text + " s)");
            // On another player's turn, waits up to 400 for the turn to move on or the round to
            // end; only a changed turn counts as run out.
            if (turns.IsMyTurn) PlaceToken(game);
            else if (Host.Until(() => turns.Turn != lastTurn || game.continueButton.activeSelf, 400) && turns.Turn != lastTurn)
                Say("turn " + lastTurn + " ran out");
        }
        Say("score panel:\n" + game.scorePanel.label.text);
    }

    // Presses the mouse over a token and releases it over a free field, matching the hand's colours where it can.
    static void PlaceToken(GameScript game)
    {
        var camera = Camera.main;
        Host.Until(() => UnityEngine.Object.FindObjectsOfType<TokenScript>().Length > 0);
        var free = game.desk.GetAvailableFields();
        var field = free[UnityEngine.Random.Range(0, free.Count)];
        // Range with int bounds excludes the upper one, so this picks one of the first four of the
        // hand's colours.
        var wanted = PhotonNetwork.player.getCardColors()[UnityEngine.Random.Range(0, 4)];
        var tokens = UnityEngine.Object.FindObjectsOfType<TokenScript>();
        // Falls back to any token when none has the wanted colour.
        var token = tokens.FirstOrDefault(t => t.cardColor == wanted) ?? tokens[UnityEngine.Random.Range(0, tokens.Length)];
        Host.MoveMouse(camera.WorldToScreenPoint(token.transform.position));
        // Press, move and release get a frame each, so the game sees a drag from token to field.
        Host.Press();
        Host.Frame();
        Host.MoveMouse(camera.WorldToScreenPoint(field.transform.position));
        Host.Frame();
        Host.Release();
        Host.Frame();
        Say("put a " + token.cardColor + " token on field " + field.index + "; score " + game.scoreText.text
            + (game.HintText.gameObject.activeSelf ? "; hint: " + game.HintText.Text : ""));
    }

    static void Say(string text) { Console.WriteLine("[example] " + text); }
}
