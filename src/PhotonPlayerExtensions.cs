/*
 * Each setter sends one key through Set; card colours travel as an int array converted through
 * CardColors. The round score and bust flag read as 0 and false until they are set.
 */
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// A player's round state kept in the player's custom properties, so every client sees it.
/// </summary>
public static class PhotonPlayerExtensions
{
    public static string GetNickOrId(this PhotonPlayer player)
    {
        // A player with no nickname shows as the ID, so ID 3 prints as 3.
        return string.IsNullOrEmpty(player.NickName) ? player.ID.ToString() : player.NickName;
    }

    public static void SetRoundScore(this PhotonPlayer player, int score)
    {
        Set(player, "roundScore", score);
    }

    public static int GetRoundScore(this PhotonPlayer player)
    {
        object score = player.CustomProperties["roundScore"];
        // An unset score, e.g. before LobbyScript's reset on joining, reads as 0.
        return score == null ? 0 : (int) score;
    }

    public static void SetCardColors(this PhotonPlayer player, CardColor[] colors)
    {
        Set(player, "cardColors", CardColors.intColors(colors));
    }

    public static CardColor[] getCardColors(this PhotonPlayer player)
    {
        return CardColors.enumColors((int[]) player.CustomProperties["cardColors"]);
    }

    public static void SetExceededJackBlack(this PhotonPlayer player, bool exceeded)
    {
        Set(player, "exceededJackBlack", exceeded);
    }

    public static bool GetExceededJackBlack(this PhotonPlayer player)
    {
        object exceeded = player.CustomProperties["exceededJackBlack"];
        return exceeded != null && (bool) exceeded;
    }

    private static void Set(PhotonPlayer player, string key, object value)
    {
        Hashtable properties = new Hashtable();
        // The table holds only this key, so one call changes one property.
        properties[key] = value;
        player.SetCustomProperties(properties);
    }
}
