/*
 * Menu-level tests drive the program through Host's frame loop. Each test starts from the fresh
 * program that GameTest's constructor builds. It then works scenes, UI controls, the fake Photon
 * server or settings directly, advances frames with Host.Frame, Frames or Host.Until, and asserts
 * on the resulting scene, components and stored settings. Host.Until returns whether its condition
 * came true within the given frame count, so an Assert.True or Assert.False around it checks
 * timing as well as outcome. The tests share static state such as GameSettings,
 * LocalizationManager.instance and AudioManager.instance, and the assembly attribute in GameTest
 * runs them one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : GameTest
{
    [Fact]
    public void StartupWaitsForTheTextsThenOpensMainMenuOrQuickPlay()
    {
        SceneManager.LoadScene("Startup");
        Host.Frame();
        Assert.Equal("Startup", Scene);
        // Checked after a single frame, while the scene is still Startup: the texts must be ready
        // before Startup hands over.
        Assert.True(LocalizationManager.instance.GetIsReady());
        Host.Until(() => Scene != "Startup");
        Assert.Equal("MainMenu", Scene);

        // Host.Reset wipes what the constructor set up, so the scenes are registered again before
        // Startup runs a second time with goToQuickPlay set.
        Host.Reset();
        Scenes.Register();
        Scenes.goToQuickPlay = true;
        SceneManager.LoadScene("Startup");
        Assert.True(Host.Until(() => PhotonNetwork.room != null, 20));
        Assert.Equal("QuickPlay", Scene);
    }

    [Fact]
    public void TextsComeByKeyInEitherLanguageAndTurnTheCards()
    {
        Boot();
        Frames(40);
        var texts = LocalizationManager.instance;
        var card = Find<CardScript>();
        var english = card.front.transform.localRotation;
        Assert.Equal("Your turn", texts.GetLocalizedValue("your turn"));
        // An unknown key comes back as the key itself, not as null or an empty string.
        Assert.Equal("no such key", texts.GetLocalizedValue("no such key"));

        // Language 1 gives the German texts and turns the card fronts. Switching back to 0 must
        // restore exactly the English rotation, compared field by field.
        texts.Language = 1;
        Assert.Equal("Du bist am Zug", texts.GetLocalizedValue("your turn"));
        Assert.NotEqual(english, card.front.transform.localRotation);
        texts.Language = 0;
        Assert.Equal(english, card.front.transform.localRotation);
    }

    [Fact]
    public void EveryKeyThatTheCodeAsksForHasATextInBothLanguages()
    {
        // Each file's keys are sorted with StringComparer.Ordinal before comparing, so this list
        // must be in ordinal order, where capitals sort before lower case. Any extra, missing or
        // duplicate key fails the comparison.
        string[] keys = { "Room has been closed", "Round3", "Round5", "Score50", "has left the room", "jackBlackExceeded",
            "jackBlackExceededHint", "jackBlackRuleHint", "missed turn", "turn of", "winner", "your turn" };
        foreach (var file in new[] { "en.txt", "de.txt" })
        {
            var lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(Application.streamingAssetsPath, file));
            Assert.Equal(keys, lines.Select(l => l.Split('=')[0]).OrderBy(k => k, System.StringComparer.Ordinal));
            // A line without '=' makes Split('=')[1] throw and fails the test. An empty value
            // fails NotEmpty.
            Assert.All(lines, l => Assert.NotEmpty(l.Split('=')[1]));
        }
    }

    [Fact]
    public void TheMenuChoicesReachTheRoomAndTheGame()
    {
        // The expected "JackBlack | 3 rounds" shows that both dropdown choices reached the room
        // properties and the game's label.
        var game = Join(GameType.JackBlack, GameEnd.Round3);
        Assert.Equal(GameType.JackBlack, PhotonNetwork.room.GetGameType());
        Assert.Equal(GameEnd.Round3, PhotonNetwork.room.GetGameEnd());
        Assert.Equal("JackBlack | 3 rounds", game.GameTypeText.text);
    }

    [Fact]
    public void PlayCreatesARoomAndItsMasterLoadsTheGameOnceASecondPlayerIsIn()
    {
        Boot();
        Scenes.Press("Play");
        Host.Until(() => PhotonNetwork.room != null);
        // The player who pressed Play alone becomes master of a four-seat room. Five frames
        // without a second player must leave the menu in place.
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(4, PhotonNetwork.room.MaxPlayers);
        Frames(5);
        Assert.Equal("MainMenu", Scene);

        // Bob joining must bring the Game scene within 5 frames. One more frame passes before the
        // room is checked as closed.
        PhotonServer.AddPlayer("Bob");
        Assert.True(Host.Until(() => Scene == "Game", 5));
        Host.Frame();
        Assert.False(PhotonNetwork.room.IsOpen);
    }

    [Fact]
    public void PlayJoinsAnotherPlayersRoomWhoseMasterLoadsTheGameAndBeginsTheTurns()
    {
        Boot();
        // Alice's room already exists with JackBlack and Round3, so the room's settings are
        // checked rather than the menu's defaults, and this client is not master.
        var alice = PhotonServer.OpenRoom("Alice", new ExitGames.Client.Photon.Hashtable
            { { "GameType", (int)GameType.JackBlack }, { "GameEnd", (int)GameEnd.Round3 } });
        Scenes.Press("Play");
        Host.Until(() => PhotonNetwork.room != null);
        Frames(5);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal(GameType.JackBlack, PhotonNetwork.room.GetGameType());
        Assert.Equal(GameEnd.Round3, PhotonNetwork.room.GetGameEnd());
        Assert.Equal("MainMenu", Scene);

        // As a non-master client, this player changes scene only when the server loads Game for
        // the room.
        PhotonServer.LoadLevel("Game");
        Assert.True(Host.Until(() => Scene == "Game", 5));
        Host.Frame();
        var game = GameScript.instance;
        Assert.Equal("JackBlack | 3 rounds", game.GameTypeText.text);

        // Turn 1 belongs to Alice here, so the panel names her. Her OnMoveReceived RPC with green
        // for field 6 must colour that field on this client.
        PhotonNetwork.room.SetTurn(1, true);
        Frames(2);
        Assert.Equal("Turn of Alice", game.turnPanel.label.text);
        PhotonServer.Rpc(alice, game.GetComponent<PhotonView>(), "OnMoveReceived", 1, new[] { (int)CardColor.green, 6 }, false);
        Assert.Equal(CardColor.green, game.desk.GetField(6).Color);
    }

    [Fact]
    public void GraphicsSettingsShowTheSavedValuesSaveEachChangeAndReachTheCamera()
    {
        Boot();
        // Settings are stored before MainMenu reloads, so the controls must show the stored
        // values, and filling them in on load must play no click.
        GameSettings.HDREnabled = true;
        GameSettings.Quality = 3;
        SceneManager.LoadScene("MainMenu");
        Frames(2);
        var settings = Find<GraphicsSettingManager>();
        var played = AudioManager.instance.audioSource.played;
        Assert.True(settings.hdr.isOn);
        Assert.False(settings.aa.isOn);
        Assert.Equal(3, settings.quality.value);
        Assert.Empty(played);

        // Each of the three changes is expected to be stored at once and to play one click, three
        // in all.
        settings.aa.isOn = true;
        settings.quality.value = 1;
        settings.fog.isOn = true;
        Assert.True(GameSettings.AntialiasingEnabled);
        Assert.Equal(1, GameSettings.Quality);
        Assert.Equal(3, played.Count(p => p.Item1.name == "click"));

        // Save writes the control states back, so FogEnabled, set false behind the toggle, returns
        // to true.
        GameSettings.FogEnabled = false;
        settings.Save();
        Assert.True(GameSettings.FogEnabled);

        // setup applies the stored settings: HDR with tonemapping, MSAA for antialiasing, fog on,
        // bloom off and quality level 1.
        var graphics = Find<GraphicsSettingScript>();
        graphics.setup();
        Assert.True(graphics._camera.allowHDR);
        Assert.True(graphics.tonemapping.enabled);
        Assert.True(graphics._camera.allowMSAA);
        Assert.False(graphics.bloom.enabled);
        Assert.True(graphics.fog.enabled);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void GameSettingsKeepHintsOnAndVolumeAt07UntilChangedAndRefuseLongRoomNames()
    {
        var game = Join(GameType.JackBlack);
        Assert.True(GameSettings.ShowHints);
        // 0.7 is the volume before any change, and a played clip carries it as Item2 of the played
        // tuple.
        Assert.Equal(0.7f, GameSettings.volume);
        AudioManager.instance.Play(game.audioPut);
        Assert.Equal(0.7f, AudioManager.instance.audioSource.played.Last().Item2);

        GameSettings.ShowHints = false;
        // With hints off, giving the hint a text must keep its object hidden.
        game.HintText.Text = "a hint";
        Assert.False(game.HintText.gameObject.activeSelf);

        // Only names of up to 18 characters are kept: the 19-character one is refused and the
        // previous value stays.
        GameSettings.LastRoom = "eighteen chars ok!";
        GameSettings.LastRoom = "nineteen chars long";
        Assert.Equal("eighteen chars ok!", GameSettings.LastRoom);
    }

    [Fact]
    public void SoundsReachTheAudioSourceAtTheSavedVolumeAndTheBurstRisesInPitchAndAClickAfterPlaysAt1()
    {
        Boot();
        GameSettings.volume = 0.5f;
        var played = AudioManager.instance.audioSource.played;
        var burst = Find<CardSpawnStreamScript>();
        // The burst is expected to play its clip ten times, with pitch (Item3) rising from 0 for
        // the first card to 0.9 for the tenth and never falling.
        burst.Spawn();
        Frames(40);
        var pitches = played.Where(p => p.Item1 == burst.audioClip).Select(p => p.Item3).ToList();
        Assert.Equal(10, pitches.Count);
        Assert.Equal(0f, pitches[0]);
        Assert.Equal(0.9f, pitches[9], 3);
        Assert.Equal(pitches.OrderBy(p => p), pitches);

        // A click after the burst plays at pitch 1, so the burst's pitch must not carry over.
        // Every sound, burst or click, plays at the saved 0.5 volume.
        AudioManager.instance.PlayClick();
        Assert.Equal("click", played.Last().Item1.name);
        Assert.Equal(1f, played.Last().Item3);
        Assert.All(played, p => Assert.Equal(0.5f, p.Item2));
    }

    [Fact]
    public void ANarrowWindowGetsBarsAndAWideOneNoneAfterAResize()
    {
        // At 1280x1024 a 16:9 view needs bars. Its height is 1280 * 9 / 16 = 720 pixels, or 720 /
        // 1024 ≈ 0.703 of the screen. Centring it gives an offset of (1 - 0.703) / 2 ≈ 0.148 from
        // the bottom.
        Screen.SetResolution(1280, 1024, false);
        Boot();
        var camera = Camera.main;
        var fitter = Find<AspectRatioFitter>();
        Assert.True(fitter.enabled);
        Assert.Equal(16f / 9f, fitter.aspectRatio, 3);
        Assert.Equal(0.703f, camera.rect.height, 3);
        Assert.Equal(0.148f, camera.rect.y, 3);

        // 1920x1080 is exactly 16:9, so after one frame the fitter is off and the camera fills the
        // screen.
        Screen.SetResolution(1920, 1080, false);
        Host.Frame();
        Assert.False(fitter.enabled);
        Assert.Equal(0f, camera.rect.y);
        Assert.True(camera.rect.height >= 1f);
    }

    [Fact]
    public void TheCameraTiltsTowardsTheMouse()
    {
        // The mouse starts at the centre, so the camera starts untilted. After 60 frames with the
        // mouse at the right edge, forward must have turned by 5 degrees. Two unit vectors 5
        // degrees apart are 2 * sin 2.5° ≈ 0.0872 apart, which matches sin 5° ≈ 0.0872 to the two
        // digits checked.
        Host.MoveMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        Boot();
        var camera = Camera.main.transform;
        var start = camera.forward;
        Host.MoveMouse(new Vector3(Screen.width, Screen.height / 2f, 0f));
        Frames(60);
        Assert.Equal(System.Math.Sin(5 * System.Math.PI / 180), Vector3.Distance(start, camera.forward), 2);
    }

    [Fact]
    public void MenuCardsRainUpToTheirCountAndBurstFromSpawnUpToTheirs()
    {
        Boot();
        // After 400 frames the rain must have stopped at 10 cards. A burst adds 10 more for 20,
        // and the last card in the found list is still moving 60 frames later.
        Frames(400);
        Assert.Equal(10, Object.FindObjectsOfType<CardScript>().Length);

        Find<CardSpawnStreamScript>().Spawn();
        Frames(60);
        var cards = Object.FindObjectsOfType<CardScript>();
        Assert.Equal(20, cards.Length);
        Assert.True(cards.Last().GetComponent<Rigidbody>().velocity.magnitude > 0f);
    }

    [Fact]
    public void EventsReachTheirListenersUntilTheyStopListening()
    {
        // A trigger with no listeners must be ignored, and a stopped listener hears nothing more,
        // so heard ends at 1.
        new GameObject("Events").AddComponent<EventManager>();
        int heard = 0;
        UnityAction listener = () => heard++;
        EventManager.StartListening("round", listener);
        EventManager.TriggerEvent("round");
        EventManager.TriggerEvent("nobody listens");
        EventManager.StopListening("round", listener);
        EventManager.TriggerEvent("round");
        Assert.Equal(1, heard);
    }

    [Fact]
    public void TheHintExampleShowsAndHidesItsPanel()
    {
        Boot();
        var hint = Find<HintExampleScript>();
        // Show activates the panel at once and must reach full scale within 15 frames. Hide
        // deactivates it only later, checked 15 frames on.
        hint.Show();
        Assert.True(hint.panel.gameObject.activeSelf);
        Frames(15);
        Assert.Equal(Vector3.one, hint.panel.localScale);
        hint.Hide();
        Frames(15);
        Assert.False(hint.panel.gameObject.activeSelf);
    }

    [Fact]
    public void HelpersPushAndRelayerBeforeTheyDestroy()
    {
        var box = new GameObject("Box");
        var body = box.AddComponent<Rigidbody>();
        body.isKinematic = true;
        box.AddComponent<Collider>();
        // The call must make the body dynamic and give it a positive x velocity at once. By the
        // next frame the box must be on the tokens layer. It must not be destroyed within the 10
        // frames after that, but must be within the 10 frames that follow.
        box.AddComponent<ExplodeAndDestroy>().PerformAndDestroy(4f, new Vector3(-1f, 0f, 0f), 5f, 0.5f);
        Assert.False(body.isKinematic);
        Assert.True(body.velocity.x > 0f);
        Host.Frame();
        Assert.Equal(LayerMask.NameToLayer("tokens"), box.layer);
        Assert.False(Host.Until(() => box == null, 10));
        Assert.True(Host.Until(() => box == null, 10));

        var floor = new GameObject("Floor").AddComponent<DespawnOnCollide>();
        var card = new GameObject("Card").AddComponent<Collider>();
        // OnTriggerEnter is not public, so reflection passes it the card's collider. The card and
        // the DestroyOnStart object must both be gone one frame later.
        typeof(DespawnOnCollide).GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(floor, new object[] { card });
        var once = new GameObject("Once");
        once.AddComponent<DestroyOnStart>();
        Host.Frame();
        Assert.True(card == null);
        Assert.True(once == null);
        // Four.GetInstance must hand back one shared instance with a GameObject, even though no
        // test code created it.
        Assert.NotNull(Four.GetInstance().gameObject);
        Assert.Same(Four.GetInstance(), Four.GetInstance());
    }
}
