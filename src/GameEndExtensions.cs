/*
 * Stores and reads a room's game-end choice as an int under the "GameEnd" custom property.
 */
using System.Collections;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine.SceneManagement;

public static class GameEndExtensions {
    public static void SetGameEnd(this Room room, GameEnd gameEnd) {
        // The call is ignored when there is no room or the room has no property table.
        if (room == null || room.CustomProperties == null) return;

        Hashtable newProperties = new Hashtable();
        newProperties["GameEnd"] = (int) gameEnd;

        // Only the GameEnd key is sent, and the room's other properties stay as they are.
        room.SetCustomProperties(newProperties, null, false);
    }

    public static GameEnd GetGameEnd(this Room room) {
        object value;
        if (room.CustomProperties.TryGetValue("GameEnd", out value)) {
            return (GameEnd) (int) value;
        }
        // A room that has never set the property reads as Round5.
        return GameEnd.Round5;
    }
}
