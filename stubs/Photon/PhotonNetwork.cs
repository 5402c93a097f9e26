// Stand-in for the multiplayer service (Photon Unity Networking, classic API; not the service itself): rooms live in
// this process, the local client is one player and the others are entries that PhotonServer, the service's side,
// adds and removes. Answers come on a later frame, as a server's would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key] { get { object v; return TryGetValue(key, out v) ? v : null; } set { base[key] = value; } }
    }
}

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

public class PhotonStream { }

public struct PhotonMessageInfo
{
    public PhotonPlayer sender;
    public PhotonView photonView;
}

public class RoomOptions { public byte MaxPlayers; }
public class TypedLobby { }

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName = "";
    public bool IsLocal { get; internal set; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.Master == this; } }

    /// <summary>
    /// expectedValues and webForward are ignored here, so every change applies; PUN applies one
    /// with expectedValues only when they match the server's values.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        foreach (var p in propertiesToSet) CustomProperties[p.Key] = p.Value;
        PhotonNetwork.Later(() => PhotonNetwork.Call(b => b.OnPhotonPlayerPropertiesChanged(new object[] { this, propertiesToSet })));
    }

    public override string ToString() { return "#" + ID.ToString("00") + " '" + NickName + "'"; }
}

public class Room
{
    public string Name;
    public int MaxPlayers;
    public bool IsOpen = true;
    public Hashtable CustomProperties { get; } = new Hashtable();
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    public int PlayerCount { get { return players.Count; } }
    internal PhotonPlayer Master { get { return players.OrderBy(p => p.ID).FirstOrDefault(); } }
    internal bool TakesNewPlayer { get { return IsOpen && (MaxPlayers == 0 || PlayerCount < MaxPlayers); } }

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        foreach (var p in propertiesToSet) CustomProperties[p.Key] = p.Value;
        PhotonNetwork.Later(() => PhotonNetwork.Call(b => b.OnPhotonCustomRoomPropertiesChanged(propertiesToSet)));
    }

    internal PhotonPlayer Enter(PhotonPlayer player)
    {
        player.ID = players.Select(p => p.ID).DefaultIfEmpty(0).Max() + 1;
        players.Add(player);
        return player;
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public PhotonPlayer owner;

    public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

    /// <summary>Runs at once here for All; the other players' clients are not in this process.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // Buffered targets are not kept for later joiners here, unlike PUN.
        if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered
            && (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient))
            Execute(PhotonNetwork.player, methodName, parameters);
    }

    internal void Execute(PhotonPlayer sender, string methodName, object[] parameters)
    {
        foreach (var component in GetComponents<UnityEngine.MonoBehaviour>())
            foreach (var m in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
                var ps = m.GetParameters();
                var args = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)
                    ? parameters.Concat(new object[] { new PhotonMessageInfo { sender = sender, photonView = this } }).ToArray()
                    : parameters;
                m.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
    }
}

public static class PhotonNetwork
{
    internal static readonly List<Room> rooms = new List<Room>();
    static readonly List<Tuple<int, Action>> answers = new List<Tuple<int, Action>>();
    static GameObject handler;
    static int lastViewID;

    public static PhotonPlayer player { get; internal set; } = new PhotonPlayer { ID = -1, IsLocal = true };
    public static Room room { get; internal set; }
    public static bool connected { get; internal set; }
    public static bool automaticallySyncScene;
    public static bool isMasterClient { get { return player.IsMasterClient; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.ToArray(); } }
    public static PhotonPlayer[] otherPlayers { get { return playerList.Where(p => !p.IsLocal).ToArray(); } }
    /// <summary>The service's clock: the host's time stands in for it.</summary>
    public static double time { get { return Time.time; } }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        Later(() => { connected = true; Call(b => b.OnConnectedToMaster()); });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        Later(() =>
        {
            var r = rooms.FirstOrDefault(x => x.TakesNewPlayer);
            if (r == null) { Call(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" })); return; }
            room = r;
            r.Enter(player);
            Call(b => b.OnJoinedRoom());
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        Later(() =>
        {
            room = new Room { Name = roomName ?? Guid.NewGuid().ToString(), MaxPlayers = roomOptions == null ? 0 : roomOptions.MaxPlayers };
            rooms.Add(room);
            room.Enter(player);
            Call(b => b.OnJoinedRoom());
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        var left = room;
        if (left == null) return false;
        Later(() =>
        {
            left.players.Remove(player);
            if (left.PlayerCount == 0) rooms.Remove(left);
            if (room == left) room = null;
            player.ID = -1;
            Call(b => b.OnLeftRoom());
        });
        return true;
    }

    public static bool LeaveLobby() { return true; }

    /// <summary>
    /// Loads only here; in PUN the master's call also makes clients that sync their scene load the
    /// level.
    /// </summary>
    public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }

    /// <summary>
    /// group is ignored here, and the object is made only in this process.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        var go = UnityEngine.Object.Instantiate((GameObject)Resources.Load(prefabName), position, rotation);
        var view = go.GetComponent<PhotonView>();
        view.owner = player;
        view.viewID = ++lastViewID;
        return go;
    }

    public static void Destroy(GameObject targetGo) { UnityEngine.Object.Destroy(targetGo); }

    /// <summary>Queues an answer of the service for a later frame.</summary>
    internal static void Later(Action answer)
    {
        if (!handler)
        {
            handler = new GameObject("PhotonMono", typeof(PhotonHandler));
            UnityEngine.Object.DontDestroyOnLoad(handler);
        }
        answers.Add(Tuple.Create(Time.frameCount, answer));
    }

    internal static void Call(Action<Photon.PunBehaviour> callback)
    {
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>()) callback(b);
    }

    internal class PhotonHandler : UnityEngine.MonoBehaviour
    {
        void Update()
        {
            foreach (var a in answers.Where(a => a.Item1 < Time.frameCount).ToList()) { answers.Remove(a); a.Item2(); }
        }
    }

    internal static void Reset()
    {
        rooms.Clear();
        answers.Clear();
        room = null;
        connected = false;
        player = new PhotonPlayer { ID = -1, IsLocal = true };
    }
}

/// <summary>The service's own player score utility.</summary>
public static class ScoreExtensions
{
    public static void SetScore(this PhotonPlayer player, int newScore)
    {
        player.SetCustomProperties(new Hashtable { { "score", newScore } });
    }
    public static int GetScore(this PhotonPlayer player)
    {
        object score = player.CustomProperties["score"];
        return score == null ? 0 : (int)score;
    }
}

/// <summary>The service's side, driven by the host: the other players of the local player's room, as the server would
/// report them, and a room that another player opens.</summary>
public static class PhotonServer
{
    /// <summary>Another player opens a room, open for others, holding the room properties it wrote; it is the room's
    /// master.</summary>
    public static PhotonPlayer OpenRoom(string masterNickName, Hashtable properties)
    {
        var r = new Room { Name = Guid.NewGuid().ToString() };
        foreach (var p in properties) r.CustomProperties[p.Key] = p.Value;
        PhotonNetwork.rooms.Add(r);
        return r.Enter(new PhotonPlayer { NickName = masterNickName });
    }

    /// <summary>The room's master loads a level: a client that syncs its scene with the master's loads it too.</summary>
    public static void LoadLevel(string levelName)
    {
        PhotonNetwork.Later(() => { if (PhotonNetwork.automaticallySyncScene) SceneManager.LoadScene(levelName); });
    }

    /// <summary>Another player joins the current room; null when the room takes nobody new.</summary>
    public static PhotonPlayer AddPlayer(string nickName)
    {
        var r = PhotonNetwork.room;
        if (r == null || !r.TakesNewPlayer) return null;
        var p = r.Enter(new PhotonPlayer { NickName = nickName });
        PhotonNetwork.Later(() => PhotonNetwork.Call(b => b.OnPhotonPlayerConnected(p)));
        return p;
    }

    public static void RemovePlayer(PhotonPlayer player)
    {
        PhotonNetwork.room.players.Remove(player);
        PhotonNetwork.Later(() => PhotonNetwork.Call(b => b.OnPhotonPlayerDisconnected(player)));
    }

    /// <summary>An RPC that another player sent to everyone arrives here, along the same path as the local one's.</summary>
    public static void Rpc(PhotonPlayer sender, PhotonView view, string methodName, params object[] parameters)
    {
        view.Execute(sender, methodName, parameters);
    }

    public static void Reset() { PhotonNetwork.Reset(); }
}
