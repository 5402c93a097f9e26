using UnityEngine;

/// <summary>
/// Connects, joins a random open room or creates one for four players, hands the menu's choices to the room and,
/// once a second player is in, has the master load the game for everyone.
/// </summary>
public class LobbyScript : Photon.PunBehaviour
{
    // Set in the QuickPlay scene, which plays at once.
    public bool playOnStart;

    void Start()
    {
        PhotonNetwork.automaticallySyncScene = true;

        if (playOnStart)
        {
            Play();
        }
    }

    public void Play()
    {
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(GameSettings.Version);
        }
    }

    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        PhotonNetwork.CreateRoom(null, new RoomOptions() { MaxPlayers = 4 }, null);
    }

    public override void OnJoinedRoom()
    {
        // A new game starts at 0, whatever a game that was left behind had scored.
        PhotonNetwork.player.SetScore(0);
        PhotonNetwork.player.SetRoundScore(0);

        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.SetGameType(GameTypes.Instance.Selected);
            PhotonNetwork.room.SetGameEnd(GameEnds.Instance.Selected);
        }

        LoadGameWhenReady();
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        LoadGameWhenReady();
    }

    private void LoadGameWhenReady()
    {
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.PlayerCount >= 2)
        {
            PhotonNetwork.LoadLevel("Game");
        }
    }
}
