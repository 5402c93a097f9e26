/*
 * Keeps graphics, game and login preferences in PlayerPrefs through static properties, and also
 * exposes a lazily created singleton instance. Boolean settings are stored as the integers 1 or 0,
 * so a graphics flag that was never written reads as false, while ShowHints, volume and LastRoom
 * supply their own defaults when the key is missing.
 */
using UnityEngine;

public sealed class GameSettings
{
    #region singleton

    GameSettings() { }

    /// <summary>
    /// The nested class's static constructor delays creating the instance until Instance is first
    /// read.
    /// </summary>
    private class Nested
    {
        static Nested() { }

        internal static readonly GameSettings instance = new GameSettings();
    }

    public static GameSettings Instance { get { return Nested.instance; } }

    #endregion

    #region graphic settings

    /// <summary>
    /// Holds a QualitySettings level index; an unset key reads as 0.
    /// </summary>
    public static int Quality
    {
        get
        {
            return PlayerPrefs.GetInt("Quality");
        }
        set
        {
            PlayerPrefs.SetInt("Quality", value);
        }
    }

    public static bool SSAOEnabled
    {
        get
        {
            // Only a stored 1 counts as enabled; any other value, or a missing key, reads as
            // false.
            return 1 == PlayerPrefs.GetInt("SSAO");
        }
        set
        {
            PlayerPrefs.SetInt("SSAO", (value) ? 1 : 0);
        }
    }

    public static bool AntialiasingEnabled
    {
        get
        {
            return 1 == PlayerPrefs.GetInt("AA");
        }
        set
        {
            PlayerPrefs.SetInt("AA", (value) ? 1 : 0);
        }
    }

    public static bool FXAAEnabled
    {
        get
        {
            return 1 == PlayerPrefs.GetInt("FXAA");
        }
        set
        {
            PlayerPrefs.SetInt("FXAA", (value) ? 1 : 0);
        }
    }

    public static bool BloomEnabled
    {
        get
        {
            return 1 == PlayerPrefs.GetInt("bloom");
        }
        set
        {
            PlayerPrefs.SetInt("bloom", (value) ? 1 : 0);
        }
    }

    public static bool HDREnabled
    {
        get
        {
            return 1 == PlayerPrefs.GetInt("hdr");
        }
        set
        {
            PlayerPrefs.SetInt("hdr", (value) ? 1 : 0);
        }
    }

    public static bool DOFEnabled
    {
        get
        {
            return 1 == PlayerPrefs.GetInt("dof");
        }
        set
        {
            PlayerPrefs.SetInt("dof", (value) ? 1 : 0);
        }
    }

    public static bool FogEnabled
    {
        get
        {
            return 1 == PlayerPrefs.GetInt("fog");
        }
        set
        {
            PlayerPrefs.SetInt("fog", (value) ? 1 : 0);
        }
    }
    #endregion

    #region game settings
    /// <summary>
    /// Unlike the graphics flags, a missing key defaults to true here, so hints stay on until
    /// turned off.
    /// </summary>
    public static bool ShowHints
    {
        get
        {
            //Check if the 'ShowHints'-key exist. If yes, return the corresponding value.
            //If not, return true.
            if (PlayerPrefs.HasKey("ShowHints"))
            {
                return 1 == PlayerPrefs.GetInt("ShowHints");
            }
            else
            {
                return true;
            }
        }
        set
        {
            PlayerPrefs.SetInt("ShowHints", (value) ? 1 : 0);
        }
    }

    /// <summary>
    /// Reads 0.7 until a volume has been saved.
    /// </summary>
    public static float volume
    {
        get
        {
            //Check if the 'volume'-key exist. If yes, return the corresponding value.
            //If not, return 0.7f.
            if (PlayerPrefs.HasKey("volume"))
            {
                return PlayerPrefs.GetFloat("volume");
            }
            else
            {
                return 0.7f;
            }
        }
        set
        {
            PlayerPrefs.SetFloat("volume", value);
        }
    }
    #endregion

    #region login settings
    /// <summary>
    /// Returns an empty string until a room name has been stored.
    /// </summary>
    public static string LastRoom
    {
        get
        {
            if (PlayerPrefs.HasKey("lastRoomName"))
            {
                return PlayerPrefs.GetString("lastRoomName");
            }
            else
                return "";
        }
        set
        {
            // room names are limited to 18 chars
            if (value.Length <= 18)
            {
                PlayerPrefs.SetString("lastRoomName", value);
            }
        }
    }

	public static string Version
	{
		get
		{
			return "version 0.1.4";
		}
	}
    #endregion

}
