/*
 * Integration tests for one round of a networked board game, from the seated table through turns,
 * token placement, scoring, the round end, the game end and players leaving. Each test reaches the
 * game scene with `Join` or `Boot`, usually starts a round, and then drives it in three ways: with
 * `Press`/`Release` at world positions, with `OnMoveReceived` RPCs sent as another player through
 * `PhotonServer`, or with `Place`, which fills the board directly. Scores, card colours and the
 * round number live in Photon player and room properties. So setting them must come before the
 * action that reads them, for example card colours before `Place`, so that the board is scored
 * against that hand.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests : GameTest
{
    [Fact]
    public void ARoundSetsUpTheFieldsTheSeatsTheHandAndThenTheTokens()
    {
        var game = Join();
        // The 16 fields form a 4×4 grid with 0.45 spacing: `i / 4` picks the x step and `i % 4`
        // the z step. For example, i = 6 gives x = -0.675 + 1·0.45 = -0.225 and z = -0.675 +
        // 2·0.45 = 0.225.
        for (int i = 0; i < 16; i++)
        {
            var position = game.desk.GetField(i).transform.position;
            Assert.Equal(-0.675f + i / 4 * 0.45f, position.x, 3);
            Assert.Equal(-0.675f + i % 4 * 0.45f, position.z, 3);
        }
        Assert.Equal(new[] { "1", "Bob" }, game.desk.players.Select(p => p.nameText.text));
        // The second seat faces the opposite way, so its forward z is -1.
        Assert.Equal(-1f, game.desk.players[1].transform.forward.z, 3);
        Assert.Equal(Object.FindObjectsOfType<CardScript>().Select(c => c.color), PhotonNetwork.player.getCardColors());
        // Tokens only exist once `StartRound` has run, and the first turn marker belongs to seat
        // 0.
        Assert.Empty(Object.FindObjectsOfType<TokenScript>());

        StartRound(game);
        Assert.NotEmpty(Object.FindObjectsOfType<TokenScript>());
        Assert.True(game.desk.players[0].turnMarker.activeSelf);
        Assert.False(game.desk.players[1].turnMarker.activeSelf);
    }

    [Fact]
    public void TurnsAlternateAndATurnLeftAloneRunsOutAsAMissedTurn()
    {
        var game = Join();
        var turns = StartRound(game);
        Assert.Equal(1, turns.Turn);
        Assert.True(turns.IsMyTurn);
        Assert.Equal("Your turn", game.turnPanel.label.text);
        Assert.Equal("10", game.turnPanel.secondsLabel.text);

        // Nothing is played, so the turn's timer must run out within the limit given to
        // `Host.Until`. The missed-turn label is shown first, and the next turn's label only
        // appears one frame later.
        Assert.True(Host.Until(() => turns.Turn == 2, 400));
        Assert.Equal("You missed your turn", game.turnPanel.label.text);
        Host.Frame();
        Assert.False(turns.IsMyTurn);
        Assert.Equal("Turn of Bob", game.turnPanel.label.text);
        // With two players, odd turns return to the local player.
        Assert.True(Host.Until(() => turns.Turn == 3, 400));
        Host.Frame();
        Assert.True(turns.IsMyTurn);
    }

    [Fact]
    public void ATokenPickedUpFollowsTheCursorAndIsPlacedOnAFreeFieldOnYourTurn()
    {
        var game = Join();
        var turns = StartRound(game);
        var token = TopToken();
        var field = game.desk.GetField(5);
        PhotonNetwork.player.SetCardColors(Enumerable.Repeat(token.cardColor, 4).ToArray());
        game.OnTokenPlaced(game.desk.GetField(4), token.cardColor);
        game.OnTokenPlaced(game.desk.GetField(6), token.cardColor);
        game.OnTokenPlaced(game.desk.GetField(7), token.cardColor);
        // Three tokens in a line score nothing.
        Assert.Equal("0", game.scoreText.text);

        Press(token.transform.position);
        Assert.True(token.InHand);
        // While the token is held, it is attracted to the cursor and its outline takes the token's
        // colour. A `TokenForeignScript` mirror with the same colour is created alongside it.
        Assert.Equal(game.cursorLayer.cursor, token.attractor);
        Assert.Equal(token.cardColor.MaterialColor(), game.outlineEffect.lineColor0);
        var mirror = Find<TokenForeignScript>();
        Assert.Equal(token.cardColor.MaterialColor(), mirror.GetComponent<Renderer>().material.color);

        // Releasing over field 5 snaps the cursor to the field and scores the finished line for 2.
        // It also advances the turn, and the mirror is destroyed; Unity's `==` reports a destroyed
        // object as null.
        Release(field.transform.position);
        Assert.Equal(field.transform.position.x, game.cursorLayer.cursor.position.x, 3);
        Assert.Equal(token.cardColor, field.Color);
        Assert.Equal("2", game.scoreText.text);
        Assert.Equal(2, PhotonNetwork.player.GetRoundScore());
        Assert.Equal(2, turns.Turn);
        Assert.True(mirror == null);
    }

    [Fact]
    public void NothingIsPlacedOnATakenFieldNorOffYourTurn()
    {
        var game = Join();
        var turns = StartRound(game);
        var token = TopToken();
        // The other colour is used so that field 0 can only show the colour set by the earlier
        // `OnTokenPlaced`.
        var taken = token.cardColor == CardColor.red ? CardColor.yellow : CardColor.red;
        game.OnTokenPlaced(game.desk.GetField(0), taken);
        Press(token.transform.position);
        Release(game.desk.GetField(0).transform.position);
        Assert.Equal(taken, game.desk.GetField(0).Color);
        Assert.Equal(1, turns.Turn);

        // After the timeout it is Bob's turn, so press and release leave field 1 free and the turn
        // number unchanged.
        Host.Until(() => turns.Turn == 2, 400);
        Press(token.transform.position);
        Release(game.desk.GetField(1).transform.position);
        Assert.True(game.desk.GetField(1).IsAvailable());
        Assert.Equal(2, turns.Turn);
    }

    [Fact]
    public void AnotherPlayersMovesColourTheFieldsHereAndTheirFinishingMoveEndsTheRound()
    {
        var game = Join();
        var turns = StartRound(game);
        var view = game.GetComponent<PhotonView>();
        Host.Until(() => turns.Turn == 2, 400);
        // The RPC arguments are the turn number, a `[colour, field index]` pair and a flag marking
        // the finishing move.
        PhotonServer.Rpc(bob, view, "OnMoveReceived", 2, new[] { (int)CardColor.blue, 9 }, false);
        Assert.Equal(CardColor.blue, game.desk.GetField(9).Color);
        Assert.Equal(3, turns.Turn);

        // Field 15 is left free for Bob's move. Sending the flag as true then hides the turn panel
        // and leads to the continue button.
        Place(game, "RRRRRRRRRRRRRRR-");
        PhotonServer.Rpc(bob, view, "OnMoveReceived", 3, new[] { (int)CardColor.green, 15 }, true);
        Assert.Equal(CardColor.green, game.desk.GetField(15).Color);
        Assert.False(game.turnPanel.gameObject.activeSelf);
        Assert.True(Host.Until(() => game.continueButton.activeSelf, 200));
    }

    [Fact]
    public void MovesThatAreNotAColourOnAFieldAreDroppedButTheTurnGoesOn()
    {
        var game = Join();
        var turns = StartRound(game);
        var view = game.GetComponent<PhotonView>();
        // A string payload, a colour number 9 and a field index -1 each colour no field. Each
        // still moves the turn on, so three moves take it from 1 to 4.
        PhotonServer.Rpc(bob, view, "OnMoveReceived", 1, "junk", false);
        PhotonServer.Rpc(bob, view, "OnMoveReceived", 2, new[] { 9, 3 }, false);
        PhotonServer.Rpc(bob, view, "OnMoveReceived", 3, new[] { (int)CardColor.red, -1 }, false);
        Assert.All(game.desk.GetAllFields(), f => Assert.True(f.IsAvailable()));
        Assert.Equal(4, turns.Turn);
    }

    [Fact]
    public void ScoringCountsCornersDiagonalsSquaresRowsAndColumns()
    {
        var desk = Join().desk;
        System.Func<string, CardColor[], int> score = (board, hand) =>
        {
            // Each character is mapped through `"-YBGR"`: '-' becomes 0, 'Y' 1, 'B' 2, 'G' 3 and
            // 'R' 4, and the result is cast to `CardColor`.
            for (int i = 0; i < 16; i++) desk.GetField(i).Color = (CardColor)"-YBGR".IndexOf(board[i]);
            return desk.GetScore(hand);
        };
        // The corners 0, 3, 12 and 15 score 10.
        Assert.Equal(10, score("Y--B--------G--R", Hand));
        // The diagonal 0, 5, 10, 15 scores 6, and so does the anti-diagonal 3, 6, 9, 12.
        Assert.Equal(6, score("Y----B----G----R", Hand));
        Assert.Equal(6, score("---Y--B--G--R---", Hand));
        // The corner square 0, 1, 4, 5 scores 4, while the centre square 5, 6, 9, 10 scores 8.
        Assert.Equal(4, score("YB--GR----------", Hand));
        Assert.Equal(8, score("-----YB--GR-----", Hand));
        // A row (4–7) and a column (2, 6, 10, 14) each score 2.
        Assert.Equal(2, score("----YBGR--------", Hand));
        Assert.Equal(2, score("--Y---B---G---R-", Hand));
        Assert.Equal(0, score("----YBGY--------", Hand));

        var twoYellows = new[] { CardColor.yellow, CardColor.yellow, CardColor.blue, CardColor.green };
        // `YBGY` scores 0 against `Hand` but 2 against this hand, and `YBGB` scores 0 here. So a
        // line counts only when its colours match the hand's colours, repeats included.
        Assert.Equal(0, score("YBGB------------", twoYellows));
        Assert.Equal(2, score("YBGY------------", twoYellows));
    }

    [Fact]
    public void JackBlackHintsAbove6AndBustsTo0Above12WithOneAlert()
    {
        var game = Join(GameType.JackBlack);
        PhotonNetwork.player.SetCardColors(Hand);
        // Three full rows give 3·2 = 6, and at 6 no hint is shown.
        Place(game, "YBGRYBGRYBGR----");
        Assert.Equal(6, game.Score);
        Assert.False(game.HintText.gameObject.activeSelf);
        // The Y at 12 completes the anti-diagonal 3, 6, 9, 12, which adds 6 for a total of 12 and
        // brings up the warning hint.
        Place(game, "YBGRYBGRYBGRY---");
        Assert.Equal(12, game.Score);
        Assert.Equal("JackBlack: above 12 points your round score drops to 0!", game.HintText.Text);

        // The full board goes over 12, so the round score drops to 0 and the exceeded flag is set.
        // The alert then closes by itself.
        Place(game, "YBGRYBGRYBGRYBGR");
        Assert.Equal(0, game.Score);
        Assert.Equal(0, PhotonNetwork.player.GetRoundScore());
        Assert.True(PhotonNetwork.player.GetExceededJackBlack());
        Assert.Equal("JackBlack! Over 12 points, your round score is 0.", game.messageBox.label.text);
        Assert.True(Host.Until(() => !game.messageBox.gameObject.activeSelf, 300));

        // A further placement after the bust keeps the score at 0 and shows no second alert. Only
        // the hint text changes.
        game.OnTokenPlaced(game.desk.GetField(15), CardColor.red);
        Assert.Equal(0, game.Score);
        Assert.False(game.messageBox.gameObject.activeSelf);
        Assert.Equal("You have gone over 12 points once this round.", game.HintText.Text);
    }

    [Fact]
    public void ClassicHasNoHintNorBust()
    {
        var game = Join();
        PhotonNetwork.player.SetCardColors(Hand);
        Place(game, "YBGRYBGRYBGRYBGR");
        // In classic mode the same full board scores 20 and is kept.
        Assert.Equal(20, game.Score);
        Assert.False(game.HintText.gameObject.activeSelf);
        Assert.False(game.messageBox.gameObject.activeSelf);
    }

    [Fact]
    public void TheRoundEndThrowsTheCardsBlowsTheFieldsAwayAddsTheTotalAndContinues()
    {
        var game = Join();
        StartRound(game);
        PhotonNetwork.player.SetCardColors(Hand);
        Place(game, "YBGRYBGRYBGRYBG-");
        // The real press and release on the last free field ends the round.
        Press(TopToken().transform.position);
        Release(game.desk.GetField(15).transform.position);
        int round = game.Score;
        Assert.True(round >= 12);
        Assert.True(Host.Until(() => game.continueButton.activeSelf, 200));
        // At the round end the cards are released to physics (no longer kinematic) and every field
        // is destroyed.
        Assert.All(Object.FindObjectsOfType<CardScript>(), c => Assert.False(c.GetComponent<Rigidbody>().isKinematic));
        Assert.Empty(Object.FindObjectsOfType<FieldScript>());
        // In the first round the total equals the round score. The score panel lists each player
        // as `name: round / total`, with a winner tag.
        Assert.Equal(round, PhotonNetwork.player.GetScore());
        Assert.Equal(round.ToString(), game.totalScoreText.text);
        Assert.Equal("1: " + round + " / " + round + "  Winner\nBob: 0 / 0", game.scorePanel.label.text);
        // After the round has ended, the turn timer must not report a missed turn.
        Frames(300);
        Assert.NotEqual("You missed your turn", game.turnPanel.label.text);

        Scenes.Press("Continue");
        // Continue loads a fresh game scene. The round number becomes 2 and the round score is
        // reset.
        Assert.True(Host.Until(() => GameScript.instance != game, 100));
        Host.Frame();
        Assert.Equal(2, PhotonNetwork.room.GetRound());
        Assert.Equal(0, PhotonNetwork.player.GetRoundScore());

        // With the round set to 5, continuing goes to the game-end scene and resets the round to
        // 0.
        PhotonNetwork.room.setRound(5);
        GameScript.instance.OnContinueButtonClick();
        Assert.True(Host.Until(() => Scene == "GameEnd", 100));
        Assert.Equal(0, PhotonNetwork.room.GetRound());
    }

    [Fact]
    public void TheGameEndRanksByTotalAndLeadsToARevangeOrBackToTheMenu()
    {
        Join();
        PhotonNetwork.player.SetScore(10);
        bob.SetScore(30);
        SceneManager.LoadScene("GameEnd");
        Frames(2);
        var end = Find<GameEndScript>();
        // Players are ranked by total score, highest first, and unused rows are hidden. The
        // game-end scene leaves the totals unchanged.
        Assert.Equal(new[] { "Bob", "1" }, end.playerTexts.Take(2).Select(t => t.text));
        Assert.Equal(new[] { "30", "10" }, end.playerScores.Take(2).Select(t => t.text));
        Assert.False(end.playerTexts[2].gameObject.activeSelf);
        Assert.Equal(10, PhotonNetwork.player.GetScore());

        // A rematch returns to the game with the total shown as 0. Going back to the menu also
        // leaves the room.
        Scenes.Press("Revange");
        Assert.True(Host.Until(() => Scene == "Game", 5));
        Host.Frame();
        Assert.Equal("0", GameScript.instance.totalScoreText.text);
        SceneManager.LoadScene("GameEnd");
        Frames(2);
        Scenes.Press("BackToMainMenu");
        Assert.True(Host.Until(() => Scene == "MainMenu" && PhotonNetwork.room == null, 5));
    }

    [Fact]
    public void ALeavingPlayerIsAnnouncedAndUnseatedAndLeaveGameClosesTheRoomForAllAndTheNextGameStartsAt0()
    {
        var game = Join();
        StartRound(game);
        // A departing player is announced and their seat is removed.
        PhotonServer.RemovePlayer(bob);
        Frames(2);
        Assert.Equal("Bob has left the room", game.messageBox.label.text);
        Assert.Single(game.desk.players);

        PhotonNetwork.player.SetRoundScore(2);
        PhotonNetwork.player.SetScore(2);
        Assert.True(game.turnPanel.gameObject.activeSelf);
        // Leave closes the room for everyone and returns to the main menu. The next game then
        // shows 0 for both scores, even though the scores were set to 2 earlier.
        Scenes.Press("Leave");
        Assert.Equal("The room has been closed", game.messageBox.label.text);
        Assert.True(Host.Until(() => Scene == "MainMenu", 5));
        Assert.Null(PhotonNetwork.room);

        Host.Frame();
        Scenes.Press("Play");
        Host.Until(() => PhotonNetwork.room != null);
        PhotonServer.AddPlayer("Carol");
        Host.Until(() => Scene == "Game");
        Host.Frame();
        Assert.Equal("0", GameScript.instance.scoreText.text);
        Assert.Equal("0", GameScript.instance.totalScoreText.text);
    }

    [Fact]
    public void APlayerLeavingDuringAnothersTurnLeavesTheTurnWithItsPlayer()
    {
        Boot();
        Scenes.Press("Play");
        Host.Until(() => PhotonNetwork.room != null);
        // With three players, turns 1, 2 and 3 go to the local player, Bob and Carol, and turn 4
        // returns to the local player.
        bob = PhotonServer.AddPlayer("Bob");
        var carol = PhotonServer.AddPlayer("Carol");
        Host.Until(() => Scene == "Game");
        Host.Frame();
        var game = GameScript.instance;
        var turns = StartRound(game);
        var view = game.GetComponent<PhotonView>();
        Press(TopToken().transform.position);
        Release(game.desk.GetField(0).transform.position);
        PhotonServer.Rpc(bob, view, "OnMoveReceived", 2, new[] { (int)CardColor.blue, 1 }, false);
        PhotonServer.Rpc(carol, view, "OnMoveReceived", 3, new[] { (int)CardColor.red, 2 }, false);
        Frames(2);
        Assert.Equal("Your turn", game.turnPanel.label.text);

        // Carol leaves during the local turn. The turn stays with the local player, and placing on
        // field 3 moves it on to 5.
        PhotonServer.RemovePlayer(carol);
        Frames(2);
        Assert.True(turns.IsMyTurn);
        Press(TopToken().transform.position);
        Release(game.desk.GetField(3).transform.position);
        Assert.False(game.desk.GetField(3).IsAvailable());
        Assert.Equal(5, turns.Turn);
        Assert.NotEqual("You missed your turn", game.turnPanel.label.text);
    }

    [Fact]
    public void TheGameEndsAfterItsRoundsOrOnceAPlayerReaches50()
    {
        var game = Join();
        var room = PhotonNetwork.room;
        // Without a `GameEnd` property the game ends at round 5, not round 4.
        room.CustomProperties.Remove("GameEnd");
        room.setRound(4);
        Assert.False(GameEnds.Instance.ShouldEnd());
        room.setRound(5);
        Assert.True(GameEnds.Instance.ShouldEnd());

        room.SetGameEnd(GameEnd.Round3);
        room.setRound(3);
        Assert.True(GameEnds.Instance.ShouldEnd());

        // Under `Score50` the game ends as soon as any player's total reaches 50; 49 is not
        // enough.
        room.SetGameEnd(GameEnd.Score50);
        bob.SetScore(49);
        Assert.False(GameEnds.Instance.ShouldEnd());
        bob.SetScore(50);
        Assert.True(GameEnds.Instance.ShouldEnd());
    }

    [Fact]
    public void TurnsGoToThePlayersInIdOrderAndEqualRoundScoresWinTogether()
    {
        Boot();
        Scenes.Press("Play");
        Host.Until(() => PhotonNetwork.room != null);
        var carol = PhotonServer.AddPlayer("Carol");
        bob = PhotonServer.AddPlayer("");
        // Turns follow player ids (local 1, Carol 2, Bob 3) and wrap, so turn 4 is the local
        // player's again. Bob's empty nickname falls back to his id, "3".
        Assert.Equal(new[] { PhotonNetwork.player, carol, bob, PhotonNetwork.player }, new[] { 1, 2, 3, 4 }.Select(TurnManager.GetPlayerOfTurn));
        Assert.Equal("3", bob.GetNickOrId());

        Host.Until(() => Scene == "Game");
        Host.Frame();
        var panel = GameScript.instance.scorePanel;
        carol.SetRoundScore(4);
        bob.SetRoundScore(4);
        panel.calculateWinners();
        panel.Show();
        // Equal round scores of 4 mark both Carol and Bob as winners.
        Assert.Equal("1: 0 / 0\nCarol: 4 / 0  Winner\n3: 4 / 0  Winner", panel.label.text);
    }
}
