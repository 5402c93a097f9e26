using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round's result: each player's name, round score and total score, the winners marked.
/// </summary>
public class ScorePanelScript : MonoBehaviour
{
    public Text label;

    private List<PhotonPlayer> winners = new List<PhotonPlayer>();

    /// <summary>
    /// The winners are the players with the highest round score; equal scores win together.
    /// </summary>
    public void calculateWinners()
    {
        int best = PhotonNetwork.playerList.Max(player => player.GetRoundScore());
        winners = PhotonNetwork.playerList.Where(player => player.GetRoundScore() == best).ToList();
    }

    public void Show()
    {
        string winner = LocalizationManager.instance.GetLocalizedValue("winner");
        label.text = string.Join("\n", PhotonNetwork.playerList.Select(player =>
            player.GetNickOrId() + ": " + player.GetRoundScore() + " / " + player.GetScore()
            + (winners.Contains(player) ? "  " + winner : "")));
        gameObject.SetActive(true);
    }
}
