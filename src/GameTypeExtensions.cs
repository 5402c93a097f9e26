/*
 * Stores and reads a room's game type as an integer custom property under the key GameType.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public static class GameTypeExtensions 
{
    public static void SetGameType(this Room room, GameType gameType) 
    {
        // If there is no room or no property table, nothing is written.
        if (room == null || room.CustomProperties == null)
        {
            return;
        }

        Hashtable setGameType = new Hashtable();
        setGameType["GameType"] = (int) gameType;

        room.SetCustomProperties(setGameType);
    }
    
    public static GameType GetGameType(this Room room)
    {
        object gameType;
        if (room.CustomProperties.TryGetValue("GameType", out gameType))
        {
            // The value is stored as an int, so it is unboxed to int before the enum cast; rooms
            // without the key count as Classic.
            return (GameType) (int) gameType;
        }
        else
        {
            return GameType.Classic;
        }
    }
}
