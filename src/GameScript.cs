/*
 * Runs one networked round of a token-placing card game on each client. It adds a TurnManager to
 * this object, turns mouse drags into token placements, and applies local and remote placements to
 * the desk through OnTokenPlaced. The master client closes the room, begins the round and begins
 * each turn, while every client reacts to the turn callbacks with camera, sound and panel changes.
 * Scores are held both in the Score and TotalScore properties and in the local player's networked
 * values, and are recomputed after each placement. When no field is left, RoundEndCoroutine shows
 * results and a continue button whose RPC either reloads the game scene or ends the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using cakeslice;

public class GameScript: Photon.PunBehaviour, ITurnManagerCallbacks
{
	/// <summary>
	/// Set in Awake so other scripts, such as HandScript, can call back into the game object of the
	/// current scene.
	/// </summary>
	public static GameScript instance;
	public HandScript hand;
	public DeskScript desk;

	public Text scoreLabel;
	public Text scoreText;
	public Text totalScoreLabel;
	public Text totalScoreText;
	public HintScript HintText;
	public Text TimeText;
	public Text RoundText;
	public Text GameTypeText;
	public ScorePanelScript scorePanel;
    public CursorLayer cursorLayer;
    public GameObject tokenFoeignPrefab;
	public MessageBoxScript messageBox;
	public GameObject continueButton;
	public TurnPanelScript turnPanel;
    public OutlineEffect outlineEffect;
	public Animator cameraAnimator;
	public Animator sunAnimator;
	public AudioClip audioCard;
	public AudioClip audioPut;
	public AudioClip audioPick;
	public AudioClip audioTurn;
	public AudioClip audioSelect;

	/// <summary>
	/// When true, CheckClicks ignores all mouse input.
	/// </summary>
	protected bool gameEnded = false;
	protected int _score = 0;
	protected int _totalScore = 0;
	
    /// <summary>
    /// The token currently held under the cursor; null when nothing is picked up.
    /// </summary>
    protected TokenScript selectedToken;
	/// <summary>
	/// Set when the local player's turn begins and cleared by the first successful PlaceToken, so
	/// only one token can be placed per turn.
	/// </summary>
	protected bool canPlaceToken = false;
	private TurnManager turnManager;

    // custom animator state hashes
    private int animatorTurn = Animator.StringToHash("turn");
    private int animatorWaitForTurn = Animator.StringToHash("waitForTurn");
    private int animatorEndRound = Animator.StringToHash("endRound");

    public float turnDuration = 10f;  // time for all turns using a PunTurnManager

    /// <summary>
    /// The setter also writes the value into scoreText, so assigning Score is how the round score
    /// reaches the screen; the networked copy is written separately in UpdateTurnScore.
    /// </summary>
    public int Score {
        get {
			return _score;
        }
        set {
			_score = value;
			scoreText.text = value.ToString();
        }
    }
	
	/// <summary>
	/// Works like Score for the running total in totalScoreText; the networked total is written in
	/// UpdateRoundScore.
	/// </summary>
	public int TotalScore
	{
		get
		{
			return _totalScore;
		}
		set
		{
			_totalScore = value;
			totalScoreText.text = value.ToString();
		}
	}
	
	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Restores both scores from the local player's stored values, so a reloaded game scene shows
	/// the scores carried over from earlier rounds.
	/// </summary>
	void Start ()
	{
		// state of the players
		Score = PhotonNetwork.player.GetRoundScore();
		TotalScore = PhotonNetwork.player.GetScore();

		// networking
        turnManager = this.gameObject.AddComponent<TurnManager>();

        // It's started by master client. 
		turnManager.TurnManagerListener = this;
		turnManager.TurnDuration = turnDuration;

		// master starts the game for everyone. 
		if (PhotonNetwork.isMasterClient){
			// Closing the room before the round begins stops new players from joining a game in
			// progress.
			PhotonNetwork.room.IsOpen = false;
        	turnManager.BeginRound();
		}

        turnPanel.turnDuration = turnDuration;
        turnPanel.turnManager  = turnManager;

        RoundText.text = turnManager.Round.ToString();

        GameTypeText.text = PhotonNetwork.room.GetGameType().ToString() + " | " + GameEnds.Instance.GetTitle(PhotonNetwork.room.GetGameEnd());

		// Clears the JackBlack bust flag each time the scene starts, so a bust in one round does
		// not carry into the next.
		PhotonNetwork.player.SetExceededJackBlack(false);
	}

	void Update() {
		// Input is polled every frame; the round label is refreshed only when another player is
		// present and the turn manager does not report the round as over.
		this.CheckClicks();
		
		bool roomReady = PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount > 1;
    	if (roomReady) {
        	if (turnManager.IsOver) {
				return;
        	}

			RoundText.text = turnManager.Round.ToString();
    	}
	}
	
	void OnApplicationQuit(){ 
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.LeaveLobby();
	}
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		/* Needed for PUN network */
	}

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
		messageBox.ShowMessage(otherPlayer.GetNickOrId() + " " + LocalizationManager.instance.GetLocalizedValue("has left the room"));
        desk.RemovePlayerFromDesk(otherPlayer);
    }
    
    /// <summary>
    /// Runs after any LeaveRoom, including the one in CancelGame, so every exit from a room returns
    /// to the main menu.
    /// </summary>
    public override void OnLeftRoom()
    {
        PhotonNetwork.LoadLevel("MainMenu");
    }

	
    //  TurnManagerListener methods
    public void OnTurnBegins(int turn, PhotonPlayer currentPlayer)
    {
		// Only turns below 2 trigger the sun animator, so its turn animation plays at the start of
		// a round rather than on every turn.
		if (turn < 2)
		{
			sunAnimator.SetTrigger(animatorTurn);
		}
        Debug.Log("OnTurnBegins() turn: " + turn + " " + currentPlayer.GetNickOrId());

		// Only the current player's client enables placing and moves the camera into turn view;
		// every other client plays the waiting animation.
		bool playersTurn = currentPlayer == PhotonNetwork.player;
        if (playersTurn) 
        {
			AudioManager.instance.Play(audioTurn);
			this.canPlaceToken = true;
			cameraAnimator.SetTrigger(animatorTurn);
        } 
		else 
		{
			cameraAnimator.SetTrigger(animatorWaitForTurn);
        }

        desk.OnTurnBegins(turn, currentPlayer);
        turnPanel.OnTurnBegins(turn, currentPlayer);
    }

	public void OnPlayerMove(PhotonPlayer photonPlayer, int turn, object move)
	{
		Debug.Log("OnPlayerMove: " + photonPlayer + " turn: " + turn + " action: " + move);

		// A move must be an int array with the card color first and the field index second, the
		// format PlaceToken builds; anything else, an undefined color or a negative index is
		// logged and ignored.
		int[] tokenAndField = move as int[];
		if (tokenAndField != null && tokenAndField.Length >= 2
			&& System.Enum.IsDefined(typeof(CardColor), tokenAndField[0])
			&& tokenAndField[1] >= 0)
		{
			var _color = (CardColor) tokenAndField[0];
			var _fieldIndex = tokenAndField[1];

			FieldScript field = desk.GetField(_fieldIndex);
			// A missing or already taken field is skipped, so a duplicate or late move cannot
			// recolor a field.
			if (field != null && field.IsAvailable())
			{
				// Remote placements take the same OnTokenPlaced path as local ones, so the local
				// player's score is recomputed after a move by anyone.
				OnTokenPlaced(field, _color);
			}
			else
			{
				Debug.LogWarning("OnPlayerMove: field " + _fieldIndex + " is not available");
			}
		}
		else
		{
			Debug.LogWarning("OnPlayerMove: ignoring malformed move from " + photonPlayer);
		}

		// this will begin my turn if it's my turn
		this.BeginTurn();
	}

    public void OnTurnTimeEnds(int turn)
    {
        Debug.Log("OnTurnTimeEnds: Calling OnTurnCompleted");
        
        // The missed-turn notice shows only on the client whose turn timed out; the master then
        // begins the next turn as after a normal move.
        if (turnManager.IsMyTurn) {
        	turnPanel.MissedTurn();
        }

        this.BeginTurn();
    }
    
    /// <summary>
    /// Reached through the TurnManager callback and also directly from PlaceToken when the local
    /// player fills the last field.
    /// </summary>
    public void OnRoundEnds(int turn)
    {
		Debug.Log("Round has ended turn:" + turn);

		// hide turnPanel
		turnPanel.Close();
        StartCoroutine(RoundEndCoroutine());
    }
    
    /// <summary>
    /// Invoked on all clients by LeaveGame; each client leaves the room, and OnLeftRoom then loads
    /// the main menu.
    /// </summary>
    [PunRPC]
    public void CancelGame()
    {
        PhotonNetwork.LeaveRoom();
        messageBox.ShowMessage(LocalizationManager.instance.GetLocalizedValue("Room has been closed"));
    }

    /// <summary>
    /// Runs on every client through the continue button's RPC; the round score is reset before the
    /// branch, so it is zero whether the next round starts or the game ends.
    /// </summary>
    [PunRPC]
    public void StartNextRound()
    {
		PhotonNetwork.player.SetRoundScore(0);

		if (GameEnds.Instance.ShouldEnd())
		{
			this.OnGameEnded();
		}
		else
		{
        	PhotonNetwork.LoadLevel("Game");
		}
    }

	[PunRPC]
	public void PlayerExceededJackBlack(PhotonPlayer player)
	{
	}

    /// <summary>
    /// Hides the button so it cannot be pressed twice, then after two seconds asks all clients,
    /// this one included, to start the next round.
    /// </summary>
    public void OnContinueButtonClick()
    {
        AudioManager.instance.PlayClick();
        continueButton.SetActive(false);
        StartCoroutine(StartNextRoundAfter(2));
	}

    IEnumerator StartNextRoundAfter(float time)
    {
        yield return new WaitForSeconds(time);
        GetComponent<PhotonView>().RPC("StartNextRound", PhotonTargets.All);
    }

    /// <summary>
    /// Shared by local placements and received moves: it colors the field, records it as the desk's
    /// last field, then recomputes the local round score.
    /// </summary>
    public void OnTokenPlaced(FieldScript field, CardColor color)
    {
		AudioManager.instance.Play(audioSelect);
	
        Debug.Log("Token has been placed");
        field.Color = color;
        desk.lastField = field;

        UpdateTurnScore();
    }

    public void OnRoundStarted()
    {
		this.BeginTurn();
    }


	public void OnCardShown()
	{
		AudioManager.instance.Play(audioCard);
	}

    /// <summary>
    /// Zeros the room's round and turn counters, then loads the end scene.
    /// </summary>
    private void OnGameEnded() 
    {
		PhotonNetwork.room.setRound(0);
		PhotonNetwork.room.SetTurn(0, false);
        PhotonNetwork.LoadLevel("GameEnd");
        Debug.Log("Game has ended");
    }
	
	/// <summary>
	/// Sends CancelGame to all clients, so leaving ends the game for everyone in the room.
	/// </summary>
	public void LeaveGame()
	{
        GetComponent<PhotonView>().RPC("CancelGame", PhotonTargets.All);
	}

    /// <summary>
    /// Handles pick-up, carry and drop in one place: a press with nothing held raycasts for a
    /// token, a press while holding one releases it without placing it, and a release drops the
    /// held token on the desk's highlighted field, if there is one.
    /// </summary>
    public void CheckClicks()
    {
        if (gameEnded) {
            return;
        }

        if (Input.GetMouseButtonDown(0)) {
            if (this.selectedToken == null) {
                // layer that gets raycasted
                int layer = LayerMask.NameToLayer("tokens");
                // Turns the layer index into a one-bit mask so the ray hits tokens only; a layer
                // index of 8, for example, gives mask 256.
                int layerMask = 1 << layer;

                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo, 1000f, layerMask)) {
                    TokenScript hit = hitInfo.transform.gameObject.GetComponent<TokenScript>();
                    if (hit != null) {
                        Debug.Log("Token selected");
						AudioManager.instance.Play(audioPick);
						
						this.selectedToken = hit;
                        this.selectedToken.InHand = true;
                        this.selectedToken.attractor = cursorLayer.cursor;

                        outlineEffect.enabled = true;
                        outlineEffect.lineColor0 = this.selectedToken.cardColor.MaterialColor();
                        outlineEffect.lineColor0.a = 1f;
                        
                        // A networked copy is spawned at the token's position and rotation and
                        // linked to it, so other clients can see the token being carried.
                        GameObject networkToken = PhotonNetwork.Instantiate(this.tokenFoeignPrefab.name, hit.transform.position, hit.transform.rotation, 0);
                        hit.ForeignScript = networkToken.GetComponent<TokenForeignScript>();
                    }
                }
            } else {
                // unselect the token 
                this.selectedToken.InHand = false;
                this.selectedToken.attractor = null;
                this.selectedToken = null;
            }
        } else if (Input.GetMouseButtonUp(0)) {
            if (this.selectedToken != null) {
				AudioManager.instance.Play(audioPut);
				
                // With no highlighted field the token is simply released; PlaceToken may still
                // refuse the drop, and the token is released either way.
                FieldScript selectedField = this.desk.GetHighlightedField();
                if (selectedField != null) {
                    Debug.Log("selectedField " + selectedField);
                    PlaceToken(selectedField, this.selectedToken);
                }
                
                this.selectedToken.InHand = false;
                this.selectedToken.attractor = null;
            }
            // Selection and outline are cleared on every release, and the outline color is reset
            // from lineColor1 for the next pick-up.
            this.selectedToken = null;

            outlineEffect.enabled = false;
            outlineEffect.lineColor0 = outlineEffect.lineColor1;
        }
    }

    /// <summary>
    /// Places a token only if it is the local player's turn, the round is not over, the field is
    /// free and no token has been placed yet this turn. Returns true when placed and false, with no
    /// changes, otherwise.
    /// </summary>
    public bool PlaceToken(FieldScript field, TokenScript token)
    {
    	if (turnManager.IsMyTurn && !turnManager.IsOver && field.IsAvailable() && this.canPlaceToken) {
    		
			// Cleared first so a second drop in the same turn is refused.
			this.canPlaceToken = false;
			
			// lokal
			OnTokenPlaced(field, token.cardColor);
			
			// netvork
			bool isLastMove = !desk.HasAvailableField();
			int[] tokenAndField = {
				(int) token.cardColor,
				field.index
			};
			
			turnManager.SendMove(tokenAndField, isLastMove);

			StartCoroutine(token.ShrinkAndDestroy(field.gameObject));

			// The placer ends its own round at once; BeginTurn would start no further turn because
			// no field is left.
			if (isLastMove) {
            	OnRoundEnds(turnManager.Turn);
			}
    		
        	return true;
    	}

        return false;
    }

    /// <summary>
    /// Derives the round score from the desk and the local player's card colors. In a JackBlack
    /// room a score above 6 shows a hint and a score above 12 busts: the score becomes 0, and on
    /// the first bust only an alert appears, the flag is set and the score turns red. For example 9
    /// stays 9 and shows the hint, while 13 shows the hint and is then reset to 0. The final value
    /// is stored as the player's round score.
    /// </summary>
    private void UpdateTurnScore ()
    {
		Score = desk.GetScore(PhotonNetwork.player.getCardColors());
		
		// Checks if the current code runs a jackBlack game type room
		if (PhotonNetwork.room.GetGameType() == GameType.JackBlack)
		{
			if (Score > 6)
			{
				// Checks if the jackBlack bust rule was already exceded
				if (PhotonNetwork.player.GetExceededJackBlack())
					HintText.Text = LocalizationManager.instance.GetLocalizedValue("jackBlackExceededHint");
				else 
					HintText.Text = LocalizationManager.instance.GetLocalizedValue("jackBlackRuleHint");
			}
			// Checks if the jackBlack bust rule is reached
			if (Score > 12)
			{
				// reset round score
				Score = 0;
				if (!PhotonNetwork.player.GetExceededJackBlack())
				{
					messageBox.ShowAlert(LocalizationManager.instance.GetLocalizedValue("jackBlackExceeded"), 8);
					PhotonNetwork.player.SetExceededJackBlack(true);
					scoreText.color = new Color32(162, 0, 0, 255);
					scoreLabel.color = new Color32(162, 0, 0, 255);
				}
			}
		}

		PhotonNetwork.player.SetRoundScore(Score);
		Debug.Log("Rounds score is " + Score);
    }

    /// <summary>
    /// Called once per round end: recomputes the round score, adds it to the stored total and
    /// stores the sum, so a round score of 5 on a stored total of 20 gives 25.
    /// </summary>
    private void UpdateRoundScore ()
    {
		UpdateTurnScore();
		TotalScore = Score + PhotonNetwork.player.GetScore();
		PhotonNetwork.player.SetScore(TotalScore);
		Debug.Log("Total score is " + TotalScore);
    }

    /// <summary>
    /// Only the master starts turns, and only while a free field remains, so no turn begins once
    /// the desk is full.
    /// </summary>
    public void BeginTurn()
    {
        // the MasterClient begins each turn
        if (PhotonNetwork.isMasterClient && desk.HasAvailableField()) 
        {
            turnManager.BeginTurn();
        }
    }

	/// <summary>
	/// Runs the round-end sequence directly, without the TurnManager.
	/// </summary>
	public void TestEndRound()
	{
		StartCoroutine(RoundEndCoroutine());
	}

	/// <summary>
	/// Simulates the start of the local player's turn and sets a fixed hint text.
	/// </summary>
	public void TestMyTurn()
	{
		this.OnTurnBegins(1, PhotonNetwork.player);
		this.HintText.Text = "TEs test test";
	}

	/// <summary>
	/// Each object tagged tokenSpawn must carry a TokenSpawnScript, which is enabled here; the
	/// first turn then starts through OnRoundStarted.
	/// </summary>
	public void SpawnTokens()
	{
		Debug.Log("Start Spawnging tokens");
		
		GameObject[] tokenSpawners = GameObject.FindGameObjectsWithTag("tokenSpawn");

		for (int i = 0; i < tokenSpawners.Length; i++) {
			TokenSpawnScript script = tokenSpawners[i].GetComponent<TokenSpawnScript>();
			// Starts spawning by enabling the script
			script.enabled = true;
		}

		this.OnRoundStarted();
	}

	/// <summary>
	/// Round-end sequence with 1.5 second gaps: the cards are thrown and the end animations
	/// triggered, then the fields hide and the total is stored before winners are calculated, then
	/// the score panel appears, and the continue button shows about 4.5 seconds after the start.
	/// </summary>
	public IEnumerator RoundEndCoroutine()
	{
		hand.PutOffCards();

		// change animations
		sunAnimator.SetTrigger(animatorEndRound);
		cameraAnimator.SetTrigger(animatorEndRound);

		yield return new WaitForSeconds(1.5f);
		desk.HideFields();

		this.UpdateRoundScore();
		
		scorePanel.calculateWinners();
 
		yield return new WaitForSeconds(1.5f);
		scorePanel.Show();
		
		yield return new WaitForSeconds(1.5f);
		continueButton.SetActive(true);
	}
}
