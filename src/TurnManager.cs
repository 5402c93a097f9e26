using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public interface ITurnManagerCallbacks
{
    void OnTurnBegins(int turn, PhotonPlayer currentPlayer);

    void OnPlayerMove(PhotonPlayer player, int turn, object move);

    void OnTurnTimeEnds(int turn);

    void OnRoundEnds(int turn);
}

/// <summary>
/// Rounds and turns shared by every player: round, turn and the turn's start time live in room properties, so every
/// client agrees. Turn t begins for the room's players ordered by ID, at index (t - 1) modulo their count, and stays
/// with that player, whose ID the room keeps beside it, even when another player leaves during it.
/// </summary>
public class TurnManager : Photon.PunBehaviour
{
    public ITurnManagerCallbacks TurnManagerListener;

    public float TurnDuration = 20f;

    // Set once the turn's time has run out or the round's finishing move was made, so OnTurnTimeEnds comes once.
    private bool turnOverHandled;

    public int Round { get { return PhotonNetwork.room.GetRound(); } }

    public int Turn { get { return PhotonNetwork.room.GetTurn(); } }

    public float RemainingSecondsInTurn
    {
        get { return PhotonNetwork.room == null ? 0f : Mathf.Clamp(TurnDuration - (float) (PhotonNetwork.time - PhotonNetwork.room.GetTurnStart()), 0f, TurnDuration); }
    }

    public bool IsOver { get { return RemainingSecondsInTurn <= 0f; } }

    public bool IsMyTurn { get { return PhotonNetwork.room != null && PhotonNetwork.room.GetTurnPlayer() == PhotonNetwork.player; } }

    void Update()
    {
        if (PhotonNetwork.room != null && Turn > 0 && IsOver && !turnOverHandled)
        {
            turnOverHandled = true;
            TurnManagerListener.OnTurnTimeEnds(Turn);
        }
    }

    public void BeginRound()
    {
        PhotonNetwork.room.setRound(Round + 1);
        PhotonNetwork.room.SetTurn(0, false);
    }

    public void BeginTurn()
    {
        PhotonNetwork.room.SetTurn(Turn + 1, true);
    }

    public void SendMove(object move, bool finished)
    {
        photonView.RPC("OnMoveReceived", PhotonTargets.All, Turn, move, finished);
    }

    [PunRPC]
    void OnMoveReceived(int turn, object move, bool finished, PhotonMessageInfo info)
    {
        if (finished)
        {
            turnOverHandled = true;
        }

        TurnManagerListener.OnPlayerMove(info.sender, turn, move);

        // The sender of the finishing move ends its own round.
        if (finished && !info.sender.IsLocal)
        {
            TurnManagerListener.OnRoundEnds(turn);
        }
    }

    public override void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        object turn = propertiesThatChanged[TurnExtensions.TurnKey];
        if (turn != null && (int) turn > 0)
        {
            turnOverHandled = false;
            TurnManagerListener.OnTurnBegins((int) turn, PhotonNetwork.room.GetTurnPlayer());
        }
    }

    public static PhotonPlayer GetPlayerOfTurn(int turn)
    {
        PhotonPlayer[] players = PhotonNetwork.playerList.OrderBy(p => p.ID).ToArray();
        int count = players.Length;
        return players[((turn - 1) % count + count) % count];
    }
}

public static class TurnExtensions
{
    public const string RoundKey = "Round";
    public const string TurnKey = "Turn";
    public const string TurnStartKey = "TurnStart";
    public const string TurnPlayerKey = "TurnPlayer";

    public static void setRound(this Room room, int round)
    {
        Hashtable properties = new Hashtable();
        properties[RoundKey] = round;
        room.SetCustomProperties(properties);
    }

    public static int GetRound(this Room room)
    {
        object round = room.CustomProperties[RoundKey];
        return round == null ? 0 : (int) round;
    }

    public static void SetTurn(this Room room, int turn, bool setStartTime)
    {
        Hashtable properties = new Hashtable();
        properties[TurnKey] = turn;
        properties[TurnPlayerKey] = TurnManager.GetPlayerOfTurn(turn).ID;
        if (setStartTime)
        {
            properties[TurnStartKey] = PhotonNetwork.time;
        }
        room.SetCustomProperties(properties);
    }

    public static int GetTurn(this Room room)
    {
        object turn = room.CustomProperties[TurnKey];
        return turn == null ? 0 : (int) turn;
    }

    public static double GetTurnStart(this Room room)
    {
        object start = room.CustomProperties[TurnStartKey];
        return start == null ? 0 : (double) start;
    }

    public static PhotonPlayer GetTurnPlayer(this Room room)
    {
        object id = room.CustomProperties[TurnPlayerKey];
        return PhotonNetwork.playerList.FirstOrDefault(p => id != null && p.ID == (int) id);
    }
}
