// The host's part, the engine's side and no game logic: registers the assets (prefabs in Resources, blank card
// materials) and one builder per scene that makes its objects and sets their scripts' fields as the scene file would.
using System.Linq;
using cakeslice;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    /// <summary>
    /// Layers for tokens and fields; the Game scene's desk uses them as its explosion mask.
    /// </summary>
    public const int TokensLayer = 8, FieldsLayer = 9;

    /// <summary>The Startup scene's StartupScript.goToQuickPlay.</summary>
    public static bool goToQuickPlay;

    public static void Register()
    {
        // One blank Standard material per card colour, named card_1 to card_4, matching
        // CardColor's values 1 to 4.
        for (int i = 1; i <= 4; i++) Host.Register("card_" + i, new Material(Shader.Find("Standard")) { name = "card_" + i });
        Host.Prefab("Field", Field);
        Host.Prefab("Card", Card);
        Host.Prefab("Token", Token);
        // Foreign tokens get a script, a PhotonView and a renderer, but no rigidbody, collider or
        // layer, unlike Token.
        Host.Prefab("TokenForeign", go => { go.AddComponent<TokenForeignScript>(); go.AddComponent<PhotonView>(); Look(go); });
        Host.Prefab("PlayerDesk", PlayerDesk);
        Host.Scene("Startup", Startup);
        Host.Scene("MainMenu", MainMenu);
        // QuickPlay has only a camera and a lobby set to play on start, so it connects and joins
        // as soon as it loads.
        Host.Scene("QuickPlay", () => { MainCamera(3f); New("Lobby").AddComponent<LobbyScript>().playOnStart = true; });
        Host.Scene("Game", Game);
        Host.Scene("GameEnd", GameEnd);
    }

    /// <summary>Clicks the active button of that name.</summary>
    public static void Press(string button)
    {
        // FindObjectsOfType finds only active objects, so a hidden button such as Continue cannot
        // be pressed; with no match, First throws.
        Object.FindObjectsOfType<Button>().First(b => b.name == button).onClick.Invoke();
    }

    static void Field(GameObject go)
    {
        // The field layer lets the desk's explosion mask reach fields; the kinematic rigidbody
        // keeps physics from moving them.
        go.layer = FieldsLayer;
        go.transform.localScale = new Vector3(1f, 0.1f, 1f);
        var field = go.AddComponent<FieldScript>();
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<Collider>();
        go.AddComponent<ExplodeAndDestroy>();
        // Face and back are child objects with their own renderers, so each side can be shown or
        // hidden alone; only the back gets an outline.
        field.face = Look(New("Face", go.transform)).gameObject;
        field.back = Look(New("Back", go.transform)).gameObject;
        field.back.AddComponent<Outline>();
    }

    static void Card(GameObject go)
    {
        go.transform.localScale = new Vector3(0.2f, 0.01f, 0.3f);
        var card = go.AddComponent<CardScript>();
        go.AddComponent<Rigidbody>();
        card.front = Look(New("Front", go.transform)).gameObject;
        card.back = Look(New("Back", go.transform)).gameObject;
    }

    static void Token(GameObject go)
    {
        go.layer = TokensLayer;
        // Tagged token and put on the token layer, which the explosion mask includes.
        go.tag = "token";
        go.transform.localScale = new Vector3(0.4f, 0.025f, 0.4f);
        go.AddComponent<TokenScript>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>();
        go.AddComponent<ExplodeAndDestroy>();
        Look(go);
    }

    static void PlayerDesk(GameObject go)
    {
        var desk = go.AddComponent<PlayerDeskScript>();
        // Name and turn marker sit just in front of the desk along z and start hidden; Show and
        // OnTurnBegins switch them on.
        desk.nameText = New("Name", go.transform, 0f, 0f, -1.2f).AddComponent<TextMesh>();
        desk.nameText.gameObject.SetActive(false);
        desk.turnMarker = New("TurnMarker", go.transform, 0f, 0f, -1.1f);
        desk.turnMarker.SetActive(false);
    }

    static void Startup()
    {
        // The localization and audio managers keep themselves across scene loads in Awake, so they
        // are built only here, in the first scene.
        New("Localization").AddComponent<LocalizationManager>();
        var audio = New("Audio").AddComponent<AudioManager>();
        audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.clickClip = new AudioClip { name = "click" };
        // The static goToQuickPlay is copied when the scene is built, so it must be set before
        // Startup loads.
        New("Startup").AddComponent<StartupScript>().goToQuickPlay = goToQuickPlay;
    }

    static void MainMenu()
    {
        var camera = MainCamera(3f);
        // The graphics settings script gets the camera and each image effect as components on that
        // same camera object.
        camera.gameObject.AddComponent<CameraAspectRatio>();
        camera.gameObject.AddComponent<TiltWindowScript>();
        var graphics = camera.gameObject.AddComponent<GraphicsSettingScript>();
        graphics._camera = camera;
        graphics.bloom = camera.gameObject.AddComponent<Bloom>();
        graphics.tonemapping = camera.gameObject.AddComponent<Tonemapping>();
        graphics.antialiasing = camera.gameObject.AddComponent<Antialiasing>();
        graphics.ambientOcclusion = camera.gameObject.AddComponent<ScreenSpaceAmbientOcclusion>();
        graphics.dof = camera.gameObject.AddComponent<DepthOfField>();
        graphics.fog = camera.gameObject.AddComponent<GlobalFog>();
        New("Menu").AddComponent<AspectRatioFitter>();

        // Play goes to the lobby's Play, which connects or joins a room; Program presses it by
        // this name.
        Button("Play", New("Lobby").AddComponent<LobbyScript>().Play);
        // The options follow the enums' order, so an option index is the enum value.
        New("GameType").AddComponent<GameTypeDropdown>().dropdown = Dropdown("Classic", "JackBlack");
        New("GameEnd").AddComponent<GameEndDropdown>().dropdown = Dropdown("Round3", "Round5", "Score50");

        var rain = New("CardRain", null, 0f, 2f, 0f).AddComponent<CardSpawnScript>();
        rain.cardPrefab = Prefab("Card");
        rain.spawnCount = 10;
        var burst = New("CardBurst").AddComponent<CardSpawnStreamScript>();
        burst.cardPrefab = Prefab("Card");
        burst.audioClip = new AudioClip { name = "burst" };
        burst.spawnCount = 10;
        burst.RateOfSpawn = 0.1f;

        var settings = New("GraphicsSettings").AddComponent<GraphicsSettingManager>();
        settings.ssao = Toggle("SSAO");
        settings.hdr = Toggle("HDR");
        settings.dof = Toggle("DOF");
        settings.aa = Toggle("AA");
        settings.fxaa = Toggle("FXAA");
        settings.bloom = Toggle("Bloom");
        settings.fog = Toggle("Fog");
        settings.quality = Dropdown();
        Button("Save", settings.Save);

        var hint = New("HintExample").AddComponent<HintExampleScript>();
        hint.panel = new GameObject("HintPanel", typeof(RectTransform)).GetComponent<RectTransform>();
        hint.panel.gameObject.SetActive(false);
    }

    static void Game()
    {
        var camera = MainCamera(1.6f);
        var game = New("Game").AddComponent<GameScript>();
        game.gameObject.AddComponent<PhotonView>();
        game.outlineEffect = camera.gameObject.AddComponent<OutlineEffect>();
        game.cameraAnimator = camera.gameObject.AddComponent<Animator>();
        game.sunAnimator = New("Sun").AddComponent<Animator>();

        // The hand lies in front of the table, toward negative z, with the throw target further
        // out at z -3.
        var hand = New("Hand", null, 0f, 0.2f, -1.2f);
        hand.transform.localScale = new Vector3(0.6f, 0.1f, 0.3f);
        hand.AddComponent<Animator>();
        hand.AddComponent<Collider>();
        game.hand = hand.AddComponent<HandScript>();
        game.hand.cardPrefab = Prefab("Card");
        game.hand.throwTarget = New("ThrowTarget", null, 0f, 0f, -3f).transform;

        var desk = New("Desk").AddComponent<DeskScript>();
        desk.fieldPrefab = Prefab("Field");
        desk.table = New("Table");
        desk.table.transform.localScale = new Vector3(2f, 1f, 2f);
        // With layers 8 and 9 the mask is 256 | 512 = 768: tokens and fields only.
        desk.explosionLayers = (1 << TokensLayer) | (1 << FieldsLayer);
        desk.explosionEffect = New("Explosion").AddComponent<ParticleSystem>();
        desk.audioBlast = desk.gameObject.AddComponent<AudioSource>();
        desk.walls = new[] { New("Wall"), New("Wall") };
        game.desk = desk;

        CardColor[] colors = { CardColor.yellow, CardColor.blue, CardColor.green, CardColor.red };
        for (int i = 0; i < 4; i++)
        {
            // Spawners at x ±1.4 and z ±0.5: i = 0 gives (-1.4, -0.5) yellow, 1 gives (-1.4, 0.5)
            // blue, 2 gives (1.4, -0.5) green, 3 gives (1.4, 0.5) red.
            var spawn = New("TokenSpawn", null, i < 2 ? -1.4f : 1.4f, 0f, i % 2 == 0 ? -0.5f : 0.5f);
            spawn.tag = "tokenSpawn";
            var spawner = spawn.AddComponent<TokenSpawnScript>();
            // Left disabled, so a spawner makes no tokens until it is enabled.
            spawner.enabled = false;
            spawner.tokenPrefab = Prefab("Token");
            spawner.spawnColor = colors[i];
            spawner.spawnCount = 16;
            spawner.RateOfSpawn = 0.2f;
        }

        game.scoreLabel = Label("ScoreLabel");
        game.scoreText = Label("Score");
        game.totalScoreLabel = Label("TotalScoreLabel");
        game.totalScoreText = Label("TotalScore");
        game.TimeText = Label("Time");
        game.RoundText = Label("Round");
        game.GameTypeText = Label("GameType");
        // Panels start hidden with their labels as children, so showing or hiding a panel takes
        // its text with it.
        game.HintText = Hidden("Hint").AddComponent<HintScript>();
        game.HintText.label = Label("HintText", game.HintText.transform);
        game.scorePanel = Hidden("ScorePanel").AddComponent<ScorePanelScript>();
        game.scorePanel.label = Label("ScoreLines", game.scorePanel.transform);
        game.messageBox = Hidden("MessageBox").AddComponent<MessageBoxScript>();
        game.messageBox.label = Label("Message", game.messageBox.transform);
        game.turnPanel = Hidden("TurnPanel").AddComponent<TurnPanelScript>();
        game.turnPanel.label = Label("Whose", game.turnPanel.transform);
        game.turnPanel.secondsLabel = Label("Seconds", game.turnPanel.transform);
        // Continue starts hidden; Program reads its being shown as a round's end, and Press can
        // only find it then.
        game.continueButton = Button("Continue", game.OnContinueButtonClick).gameObject;
        game.continueButton.SetActive(false);
        Button("Leave", game.LeaveGame);

        game.cursorLayer = New("CursorLayer").AddComponent<CursorLayer>();
        game.cursorLayer.cursor = New("Cursor").transform;
        game.tokenFoeignPrefab = Prefab("TokenForeign");
        game.audioCard = new AudioClip { name = "card" };
        game.audioPut = new AudioClip { name = "put" };
        game.audioPick = new AudioClip { name = "pick" };
        game.audioTurn = new AudioClip { name = "turn" };
        game.audioSelect = new AudioClip { name = "select" };
    }

    static void GameEnd()
    {
        MainCamera(3f);
        var end = New("GameEnd").AddComponent<GameEndScript>();
        end.gameObject.AddComponent<PhotonView>();
        // Four rows each for names and scores, all built inactive, which is what Program's ranking
        // loop stops on.
        end.playerTexts = Enumerable.Range(0, 4).Select(i => Mesh("Player" + i)).ToArray();
        end.playerScores = Enumerable.Range(0, 4).Select(i => Mesh("Score" + i)).ToArray();
        Button("Revange", end.Revange);
        Button("BackToMainMenu", end.BackToMainMenu);
    }

    /// <summary>
    /// Loads the prefabs registered in Register by name and casts the result to GameObject.
    /// </summary>
    static GameObject Prefab(string name) { return (GameObject)Resources.Load(name); }

    /// <summary>
    /// With no parent the local position is the world position.
    /// </summary>
    static GameObject New(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Hidden(string name) { var go = New(name); go.SetActive(false); return go; }

    /// <summary>
    /// Ten units up and turned 90° about x, the camera looks straight down; the MainCamera tag lets
    /// Camera.main find it, as PlaceToken does.
    /// </summary>
    static Camera MainCamera(float size)
    {
        var go = New("Main Camera", null, 0f, 10f, 0f);
        go.tag = "MainCamera";
        go.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        var camera = go.AddComponent<Camera>();
        camera.orthographicSize = size;
        return camera;
    }

    static Renderer Look(GameObject go)
    {
        var renderer = go.AddComponent<Renderer>();
        // Each renderer gets its own new material, so changing one object's material leaves the
        // others as they are.
        renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        return renderer;
    }

    static Text Label(string name, Transform parent = null) { return New(name, parent).AddComponent<Text>(); }

    static Button Button(string name, UnityAction onClick)
    {
        var button = New(name).AddComponent<Button>();
        // Press later finds the button by its object name and invokes this listener.
        button.onClick.AddListener(onClick);
        return button;
    }

    static Toggle Toggle(string name) { return New(name).AddComponent<Toggle>(); }

    static Dropdown Dropdown(params string[] options)
    {
        // Every dropdown object is named Dropdown; Program finds them through their scripts
        // instead.
        var dropdown = New("Dropdown").AddComponent<Dropdown>();
        dropdown.AddOptions(options.ToList());
        return dropdown;
    }

    static TextMesh Mesh(string name)
    {
        var go = New(name);
        // Inactive from the start, so a row shows only once something activates it.
        Look(go);
        go.SetActive(false);
        return go.AddComponent<TextMesh>();
    }
}
