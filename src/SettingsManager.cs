/*
 * The player's settings, kept in PlayerPrefs under the keys that the callers name. Each caller
 * gives its own default for a missing key; here a missing boolean reads as false. Booleans are
 * stored as 1 or 0.
 */
using UnityEngine;

public static class SettingsManager
{
    public const string lastUsedMode = "last_used_mode";
    public const string MusicVolume = "music_volume";
    public const string SoundVolume = "sound_volume";
    public const string isMusicEnabled = "is_music_enabled";
    public const string isSoundEnabled = "is_sound_enabled";
    public const string CurrentSong = "current_song";

    private const string packagesVersion = "packages_version";

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static bool GetBoolean(string key)
    {
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    public static void SetBoolean(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// True when the bundled packages were last copied for this version. Otherwise the version is
    /// recorded and false tells the caller to copy them again.
    /// </summary>
    public static bool isPackagesInActualState(int version)
    {
        if (PlayerPrefs.HasKey(packagesVersion) && PlayerPrefs.GetInt(packagesVersion, 0) == version)
            return true;

        PlayerPrefs.SetInt(packagesVersion, version);
        return false;
    }
}
