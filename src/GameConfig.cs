/*
 * Keeps settings and preferences as text in PlayerPrefs. Each setter goes through Store, which
 * writes the text and then calls the callbacks registered for that key with the typed value, while
 * each getter parses the stored text back. Booleans are stored as "1" or "0".
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Called with a preference's new value when it is set.
/// </summary>
public delegate void PreferencesCallback(object value);

/// <summary>
/// The game's settings and the player's preferences, kept through PlayerPrefs.
/// </summary>
public class GameConfig : MonoBehaviour
{
    public string gameName = "Example Game";
    public bool prefsAreLoaded = false;

    private static GameConfig s_Instance;
    private Dictionary<string, List<PreferencesCallback>> callbacks = new Dictionary<string, List<PreferencesCallback>>();

    public static GameConfig instance
    {
        get
        {
            // Cached after the first search; while no GameConfig exists, each call searches again
            // and gives null.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(GameConfig)) as GameConfig;
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        prefsAreLoaded = true;
    }

    public bool GetPref(string key, bool defaultValue)
    {
        // "1" reads as true, "0" as false, any other whole number as true, and a missing or
        // unparsable value as the default.
        return GetPref(key, defaultValue ? 1 : 0) != 0;
    }

    public int GetPref(string key, int defaultValue)
    {
        int value;
        // A missing key yields the fallback text, which does not parse, so it gives defaultValue,
        // as stored text such as "abc" does.
        return int.TryParse(GetPrefAsString(key, ""), out value) ? value : defaultValue;
    }

    public string GetPrefAsString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void SetPref(string key, bool value)
    {
        Store(key, value ? "1" : "0", value);
    }

    public void SetPref(string key, int value)
    {
        Store(key, value.ToString(), value);
    }

    public void SetPref(string key, string value)
    {
        Store(key, value, value);
    }

    /// <summary>
    /// The callback is called with the new value each time the preference is set.
    /// </summary>
    public void AddPrefCallback(string key, PreferencesCallback pc)
    {
        if (!callbacks.ContainsKey(key))
        {
            callbacks[key] = new List<PreferencesCallback>();
        }
        callbacks[key].Add(pc);
    }

    private void Store(string key, string text, object value)
    {
        // Written before the callbacks run, so a callback that reads the preference sees the new
        // value.
        PlayerPrefs.SetString(key, text);
        if (callbacks.ContainsKey(key))
        {
            // Iterating a copy lets a callback add callbacks for this key without breaking the
            // loop; those run from the next set.
            foreach (PreferencesCallback pc in callbacks[key].ToArray())
            {
                pc(value);
            }
        }
    }
}
