/*
 * Runs the shared game table: it builds a 4 by 4 grid of fields and seats a rotated desk for the
 * local and each remote Photon player. Each frame it highlights the field under the mouse, but
 * only during the local player's turn. GetScore rates a color combination against the grid's
 * corners, diagonals, 2 by 2 squares and lines. The coroutines scale the table while showing or
 * hiding the desks, HideFields blows up objects around lastField, and OnTurnBegins sets the turn
 * flag and forwards the turn to every desk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeskScript : MonoBehaviour {
    public GameObject fieldPrefab;
    public List<PlayerDeskScript> players;

    /// <summary>
    /// Indexed [x, z]; the methods that read it rely on Start having filled all 16 cells.
    /// </summary>
    protected FieldScript[,] fields = new FieldScript[4, 4];
    public float fieldScale = 0.4f;

    public GameObject table;

    public FieldScript lastField;
    public LayerMask explosionLayers;

    public ParticleSystem explosionEffect;

    public AudioSource audioBlast;
    public GameObject[] walls;

    /// <summary>
    /// True only while the current player is the local Photon player; it gates highlighting.
    /// </summary>
    private bool IsOnTurn = false;

    void Awake() {
        explosionEffect.Stop();
    }

    void Start() {
        players = new List<PlayerDeskScript>();

        int i = 0;

        // With fieldScale 0.4: side 1.8, step 0.45 and first -0.675, so cell centres sit at
        // -0.675, -0.225, 0.225 and 0.675 on both axes.
        float side = 2.0f - fieldScale / 2.0f;
        float step = side / 4.0f;
        float first = side / -2.0f + step / 2.0f;

        for (int x = 0; x < 4; x++) {
            for (int z = 0; z < 4; z++) {
                var fieldObject = GameObject.Instantiate(fieldPrefab);
                fieldObject.transform.parent = transform;
                fieldObject.transform.localPosition = new Vector3(first + x * step, 0f, first + z * step);
                fieldObject.transform.localScale *= fieldScale;

                FieldScript field = fieldObject.GetComponent<FieldScript>();
                // z runs fastest, so index = x * 4 + z, from 0 to 15.
                field.index = i++;
                this.fields[x, z] = field;
            }
        }

        this.PlacePlayersToDesk();
    }

    void Update() {

        var highlightedField = GetHighlightedField();
        var fields = this.GetAllFields();

        foreach(var field in fields) {
            // A field is highlighted only when it is hovered, available and the local player is on
            // turn; every other field is unhighlighted each frame.
            if (this.IsOnTurn == true && field != null && field == highlightedField && field.IsAvailable()) {
                field.Hightlight();
            } else {
                field.UnHightlight();
            }
        }
    }

    public FieldScript GetHighlightedField() {
        var fieldsLayer = LayerMask.NameToLayer("fields");
        var layerMask = 1 << fieldsLayer;
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        // Only colliders on the fields layer within 1000 units count, and a hovered but
        // unavailable field yields null.
        if (Physics.Raycast(ray, out hit, 1000f, layerMask))
        {
            FieldScript field = hit.transform.gameObject.GetComponent<FieldScript>();

            if (field != null && field.IsAvailable() == true)
            {
                return field;
            }
        }

        return null;
    }

    public void PlacePlayersToDesk()
    {
        // The local player is added first, so its desk gets the unrotated seat.
        GameObject playerDeskPrefab = (GameObject)Resources.Load("PlayerDesk");

        this.AddPlayerToDesk(playerDeskPrefab, PhotonNetwork.player);

        foreach(var player in PhotonNetwork.otherPlayers)
        {
            this.AddPlayerToDesk(playerDeskPrefab, player);
        }
    }

    public void AddPlayerToDesk(GameObject playerDeskPrefab, PhotonPlayer player)
    {
        GameObject playerDeskObject = GameObject.Instantiate(playerDeskPrefab);
        playerDeskObject.transform.SetParent(this.table.transform);
        playerDeskObject.transform.localPosition = Vector3.zero;
        playerDeskObject.transform.localScale = Vector3.one;

        PlayerDeskScript playerDesk = playerDeskObject.GetComponent<PlayerDeskScript>();

        var pos = Vector3.zero;

        // The rotation depends on how many desks are already seated: 0, 180, 90 and 270 degrees
        // about Y for the first four, and 0 for a fifth or later.
        if (players.Count == 1) {
            pos.y = 180f;
        } else if (players.Count == 2) {
            pos.y = 90f;
        } else if (players.Count == 3) {
            pos.y = 270f;
        }

        playerDesk.transform.Rotate(pos);
        playerDesk.Player = player;

        this.players.Add(playerDesk);
    }

    public void RemovePlayerFromDesk(PhotonPlayer player)
    {
        // Iterating a copy lets desks be removed inside the loop. Every desk for that player is
        // removed, and the remaining desks keep their rotation.
        foreach (var playerDesk in players.ToArray())
        {
            if (playerDesk.Player == player)
            {
                players.Remove(playerDesk);
                Destroy(playerDesk.gameObject);
            }
        }
    }

    public bool HasAvailableField() {
        return this.GetAvailableFields().Count > 0;
    }

    public FieldScript GetField(int index) {
        FieldScript field = null;

        for (int x = 0; x < 4; x++) {
            for (int z = 0; z < 4; z++) {
                var f = this.fields[x, z];

                // Scans every cell and returns null when no field has that index.
                if (f.index == index) {
                    field = f;
                }
            }
        }

        return field;
    }

    public List<FieldScript> GetAllFields() {
        var fields = new List<FieldScript>();

        for (int x = 0; x < 4; x++) {
            for (int z = 0; z < 4; z++) {
                var field = this.fields[x, z];
                fields.Add(field);
            }
        }

        return fields;
    }

    public List<FieldScript> GetAvailableFields() {
        var fields = new List<FieldScript>();

        for (int x = 0; x < 4; x++) {
            for (int z = 0; z < 4; z++) {
                var field = this.fields[x, z];

                if (field.IsAvailable()) {
                    fields.Add(field);
                }
            }
        }

        return fields;
    }

    /// <summary>
    /// Adds points for each four-cell group whose colors match the combination: corners 10, each
    /// diagonal 6, each 2 by 2 square 4, and each row and column 2. The centre square is checked
    /// twice, so it earns 8, and the maximum is 10 + 12 + 40 + 16 = 78.
    /// </summary>
    public int GetScore(CardColor[] combination) {
        var score = 0;

        // Corners
        var checkFields = new Vector2[] { new Vector2(0, 0), new Vector2(0, 3), new Vector2(3, 0), new Vector2(3, 3) };
        score += this.MatchCombinantion(combination, this.GetColorsForFields(checkFields)) ? 10 : 0;

        // Diagonals
        checkFields = new Vector2[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(2, 2), new Vector2(3, 3) };
        score += this.MatchCombinantion(combination, this.GetColorsForFields(checkFields)) ? 6 : 0;
        checkFields = new Vector2[] { new Vector2(0, 3), new Vector2(1, 2), new Vector2(2, 1), new Vector2(3, 0) };
        score += this.MatchCombinantion(combination, this.GetColorsForFields(checkFields)) ? 6 : 0;

        // Squares
        for (int i = 0; i < 3; i++) {
            for (int j = 0; j < 3; j++) {
                score += this.MatchSquare(combination, i, j) ? 4 : 0;
            }
        }

        score += this.MatchSquare(combination, 1, 1) ? 4 : 0;

        // Lines
        for (int i = 0; i < 4; i++) {
            checkFields = new Vector2[] { new Vector2(i, 0), new Vector2(i, 1), new Vector2(i, 2), new Vector2(i, 3) };
            score += this.MatchCombinantion(combination, this.GetColorsForFields(checkFields)) ? 2 : 0;
            checkFields = new Vector2[] { new Vector2(0, i), new Vector2(1, i), new Vector2(2, i), new Vector2(3, i) };
            score += this.MatchCombinantion(combination, this.GetColorsForFields(checkFields)) ? 2 : 0;
        }

        return score;
    }

    private bool MatchSquare(CardColor[] combination, int x, int y) {
        // GetScore passes x and y from 0 to 2, so x + 1 and y + 1 stay inside the grid.
        var checkFields = new Vector2[] { new Vector2(x, y), new Vector2(x, y + 1), new Vector2(x + 1, y), new Vector2(x + 1, y + 1) };
        return this.MatchCombinantion(combination, this.GetColorsForFields(checkFields));
    }

    public List<CardColor> GetColorsForFields(Vector2[] checkFields) {
        var colors = new List<CardColor>();

        foreach (var pos in checkFields) {
            // The Vector2 components are cast to ints and used as [x, z] indices.
            var f = this.fields[(int) pos.x,(int) pos.y];
            colors.Add(f.Color);
        }

        return colors;
    }

    /// <summary>
    /// Multiset check: each matched color is removed from colors, so duplicates in the combination
    /// need as many cells. For example, [red, red, blue, green] against [red, blue, green, yellow]
    /// matches 3 of 4 and fails. The passed list is modified, and an empty combination always
    /// matches.
    /// </summary>
    public bool MatchCombinantion(CardColor[] combination, List<CardColor> colors) {
        var score = 0;

        foreach (var color in combination) {
            if (colors.Contains(color)) {
                score++;
                colors.Remove(color);
            }
        }

        return (score == combination.Length);
    }

    /// <summary>
    /// Shows every desk, then over about 0.8 seconds lerps the table's X and Z scale from 2 to 2.2,
    /// one step per frame end.
    /// </summary>
    public IEnumerator AnimateToOverview()
    {
        var elapsedTime = 0.0f;
        var time = 0.8f;

        var startScale = new Vector3(2f, 1f, 2f);
        var endScale = new Vector3(2.2f, 1f, 2.2f);

        foreach (var player in players) {
            player.Show();
        }

        while (elapsedTime <= time) {
            this.table.transform.localScale = Vector3.Lerp(startScale, endScale, elapsedTime / time);

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return 0;
    }

    /// <summary>
    /// Reverse of AnimateToOverview: it hides the desks and shrinks the table from 2.2 back to 2.
    /// </summary>
    public IEnumerator AnimateToDetail()
    {
        var elapsedTime = 0.0f;
        var time = 0.8f;

        var startScale = new Vector3(2.2f, 1f, 2.2f);
        var endScale = new Vector3(2f, 1f, 2f);

        foreach (var player in players) {
            player.Hide();
        }

        while (elapsedTime <= time) {
            this.table.transform.localScale = Vector3.Lerp(startScale, endScale, elapsedTime / time);

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return 0;
    }

    public void HideFields() {
        
        // When lastField is unset, the blast centres on cell [0, 0].
        if (lastField == null) {
            lastField = fields[0, 0];
        }

        foreach(var wall in walls) {
            wall.SetActive(false);
        }

        this.audioBlast.Play();

        var explosionForce = 5f;
        var radius = 4f;

        // Gathers colliders on explosionLayers within 4 units of lastField; only those with
        // ExplodeAndDestroy are blown away.
        Collider[] colliders = Physics.OverlapSphere(lastField.transform.position, radius, explosionLayers);

        // The blast centre is offset by 0.1 on X and Z from the field.
        var explosionPosition = lastField.transform.position + new Vector3(0.1f, 0f, 0.1f);

        this.explosionEffect.transform.position = lastField.transform.position;
        this.explosionEffect.Play();

        foreach (Collider nearbyObject in colliders)
        {
            ExplodeAndDestroy ead = nearbyObject.GetComponent<ExplodeAndDestroy>();
            if (ead)
            {
                // Field colliders pass 0.5 as the last argument; all other objects pass 0.
                if (nearbyObject.GetComponent<FieldScript>() != null)
                {
                    ead.PerformAndDestroy(explosionForce, explosionPosition, radius, 0.5f);
                }
                else
                {
                    ead.PerformAndDestroy(explosionForce, explosionPosition, radius, 0f);
                }
            }
        }
    }

    public void OnTurnBegins(int turn, PhotonPlayer currentPlayer)
    {
        // Compares against the local Photon player, so only that client enables highlighting.
        this.IsOnTurn = (currentPlayer == PhotonNetwork.player);

        foreach (var player in this.players)
        {
            player.OnTurnBegins(turn, currentPlayer);
        }
    }
}
