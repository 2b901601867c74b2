/*
 * Reads the embedded resource Properties.txt on the first use of instance into a dictionary that
 * Get looks up. Get gives the empty string for a missing key.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The key=value settings shipped with the game (Properties.txt), such as its Version.
/// </summary>
public class Properties
{
    private static Properties s_Instance;
    private Dictionary<string, string> values = new Dictionary<string, string>();

    public static Properties instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new Properties();
                using (StreamReader r = new StreamReader(typeof(Properties).Assembly.GetManifestResourceStream("Properties.txt")))
                {
                    string line;
                    while ((line = r.ReadLine()) != null)
                    {
                        int eq = line.IndexOf('=');
                        // Lines are split at the first '=', so "name = a=b" gives key "name" and
                        // value "a=b"; lines without '=', or starting with it, are skipped.
                        if (eq > 0)
                        {
                            s_Instance.values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                        }
                    }
                }
            }
            return s_Instance;
        }
    }

    public string Get(string key)
    {
        return values.ContainsKey(key) ? values[key] : "";
    }
}
