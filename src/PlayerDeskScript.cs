using UnityEngine;

/// <summary>
/// A player's seat at the table: the player's name, and a marker while the player is on turn.
/// </summary>
public class PlayerDeskScript : MonoBehaviour
{
    public TextMesh nameText;
    public GameObject turnMarker;

    private PhotonPlayer player;

    public PhotonPlayer Player
    {
        get { return player; }
        set
        {
            player = value;
            nameText.text = value.GetNickOrId();
        }
    }

    public void Show()
    {
        nameText.gameObject.SetActive(true);
    }

    public void Hide()
    {
        nameText.gameObject.SetActive(false);
    }

    public void OnTurnBegins(int turn, PhotonPlayer currentPlayer)
    {
        turnMarker.SetActive(currentPlayer == player);
    }
}
