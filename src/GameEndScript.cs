/*
 * Shows the end-of-game ranking and lets any player start a rematch or return everyone to the
 * menu. Start sorts all room players by score, highest first, and fills one name text and one
 * score text per player in that order. Each button sends an RPC to all clients, and the RPC either
 * resets the local score and loads the Game level or leaves the room and loads the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public class GameEndScript : Photon.PunBehaviour {
    public TextMesh[] playerTexts;
    public TextMesh[] playerScores;

    void Start() {

        // -- (1) Freilegen der Spielerdaten
        int index = 0;

        List<PhotonPlayer> list = new List<PhotonPlayer>();
        foreach (PhotonPlayer p in PhotonNetwork.playerList) {
            list.Add(p);
        }

        // Comparing b to a sorts in descending order, so scores 3, 7, 5 are shown as 7, 5, 3.
        list.Sort((PhotonPlayer a, PhotonPlayer b) => {
            return b.GetScore().CompareTo(a.GetScore());
        });

        // playerTexts and playerScores need at least as many entries as there are players, or the
        // indexing throws.
        foreach (PhotonPlayer player in list) {

            // Nickname oder PlayerID
            playerTexts[index].gameObject.SetActive(true);
            playerTexts[index].text = player.GetNickOrId();
            playerTexts[index].GetComponent<Renderer>().material.SetColor("_Color", Color.black);     

            // Score
            playerScores[index].gameObject.SetActive(true);
            playerScores[index].text = player.GetScore().ToString();
            playerScores[index].GetComponent<Renderer>().material.SetColor("_Color", Color.white);     

            index++;
        }
    }
	void Update () {
    }

    void OnApplicationQuit() {
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.LeaveLobby();
    }

   public void Revange() {
        AudioManager.instance.PlayClick();
	    // PhotonTargets.All also runs the RPC on the sender, so the caller changes scene along
	    // with the others.
	    photonView.RPC("GoToGame", PhotonTargets.All, new object[0]);
	}

	public void BackToMainMenu() {
        AudioManager.instance.PlayClick();
	    photonView.RPC("GoToMainMenu", PhotonTargets.All, new object[0]);
	}

	[PunRPC]
	public void GoToMainMenu() {
		PhotonNetwork.LeaveRoom();
		SceneManager.LoadScene("MainMenu");
	}

	[PunRPC]
	public void GoToGame() {
		// Reset Score After Game: not in Start, where slower clients would still read it for their ranking
		PhotonNetwork.player.SetScore(0);
		PhotonNetwork.LoadLevel("Game");
	}
}
