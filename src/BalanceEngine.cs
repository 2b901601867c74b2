using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A very rudimentary utility for tracking what is and is not available to the player, this is meant to be used
/// by "instrumented" portions of the game engine to report on what the player was able or unable to access so
/// as to glean some data about what is and is not working the way we hoped it would during development.
/// <p/>
/// The goal is to inform future releases/updates about what is needed, what needs to
/// be reconsidered, and to be able to start so deciding with some data.
/// <p/>
/// This data gets reported to the server at some point during the course of a play-through.
/// </summary>
public class BalanceEngine : MonoBehaviour {
    protected static string balanceEngineSubmitUrl = "http://stats.example/be/submit/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&isd=@ISDEMO@&lk=@LK@&giid=@GIID@&pc=@PC@&psd=@PSD@";
    private static BalanceEngine s_Instance;
    protected static string gameNamespace = "WhenOrcsAttack";
    private static int dataVersion;
    private static double successMetric;
    private static Dictionary<BEComponent, int> accessible;
    private static Dictionary<BEComponent, int> selected;

    /// <summary>
    /// Singleton
    /// </summary>
    public static BalanceEngine instance
    {
        get 
        {
            if (null == s_Instance)
                s_Instance = FindObjectOfType(typeof(BalanceEngine)) as BalanceEngine;

            return s_Instance;
        }
    }

    /// <summary>
    /// Intialize the balance engine
    /// </summary>
    void Awake()
    {
        dataVersion = -1;
        accessible = new Dictionary<BEComponent, int>();
        selected = new Dictionary<BEComponent, int>();
        successMetric = 0;
    }
    /// <summary>
    /// This setter is for registering what the player could have accessed during play.
    /// </summary>
    /// <param name="c"></param>
    public static void PlayerCanAccess(BEComponent c)
    {
        if (c != BEComponent.NotApplicable)
        {
            // Both dictionaries are used as sets: only the keys matter, so repeated calls have no
            // extra effect.
            accessible[c] = 1;
        } 
    }

    /// <summary>
    /// This should be called only when we are sure that the player has the choice to accept or reject an element
    /// of the game - and he/she chooses to accept it.
    /// <p/>
    /// Note that if you understand how this decomposes logically, it's implied that the player also...
    /// A) had access and could choose between whatever "it" is, and...
    /// B) decided, for whatever reason in his/her own mind, to go with your way.
    /// </summary>
    /// <param name="c"></param>
    public static void PlayerHasSelected(BEComponent c)
    {
        // Selecting also marks the component as accessible, so the selected keys are always among
        // the accessible ones.
        if (c != BEComponent.NotApplicable)
        {
            accessible[c] = 1;
            selected[c] = 1;
        }
    }

    /// <summary>
    /// A location where you would set your client-version number
    /// </summary>
    /// <param name="v"></param>
    public static void SetDataVersion(int v)
    {
        dataVersion = v;
    }

    /// <summary>
    /// A location where you would place something you care about that can be tracked in aggregate over all users
    /// </summary>
    /// <param name="d"></param>
    public static void SetSuccessMetric(double d)
    {
        successMetric = d;
    }

    /// <summary>
    /// THe guts behind GetEnvelope() - a delimited record of what occurred.
    /// </summary>
    /// <returns></returns>
    public static string GetPSD()
    {
        return dataVersion.ToString()
            + "|" + gameNamespace 
            + "|" + Util.Join(accessible.Keys, ",") 
            + "|" + Util.Join(selected.Keys, ",")
            + "|" + GameConfig.instance.gameName
            + "|" + successMetric.ToString("f2");
    }

    /// <summary>
    /// Generates a Md5Sum and returns the message prefixed by that sum.  The idea behind the sum is that we
    /// can easily tell when data has been dropped or damaged on the way.
    /// </summary>
    /// <returns></returns>
    public static string GetEnvelope()
    {
        // The checksum covers the record plus a fixed suffix. The receiver can check it by hashing
        // the record after the first "|" together with the same suffix.
        return CodingHelper.Md5Sum(GetPSD() + "|BalanceEngine.PlayerCanAccess") + "|" + GetPSD();
    }

    /// <summary>
    /// Sends data over the wire, unless disabled, running in the editor, or the player cheated.
    /// </summary>
    public void NotifyServer()
    {
        bool doNotifyServer = DistributionPolicy.submitBalanceData && GameConfig.instance.GetPref("be", true);

        // Don't submit in editor
        if (Application.isEditor)
        {
            doNotifyServer = false;
        }

        if (doNotifyServer) 
        {
            // Runs that were cheated send nothing.
            if (Player.instance != null && Player.instance.Cheated)
            {
                Debug.Log("NOT reporting balance data 'cuz ya cheated.");
                return;
            }
            
            StartCoroutine(DoNotifyServer(GetEnvelope()));
        }
    }

    /// <summary>
    /// Fills in the URL tokens and sends a GET request whose query includes the escaped envelope.
    /// The response is never read.
    /// </summary>
    private IEnumerator DoNotifyServer(string envelope)
    {
    	Debug.Log("Template: " + balanceEngineSubmitUrl);
        string url = balanceEngineSubmitUrl.Replace("@GAMEID@", VersionCheck.instance.gameId.ToString())
           .Replace("@VERSION@", Properties.instance.Get("Version"))
           .Replace("@PLATFORM@", MachineCapabilities.CurrentOS != OSPlatform.WINDOWS ? "macos" : "windows")
           .Replace("@PT@", GameConfig.instance.GetPrefAsString("PT", "0"))
           .Replace("@LK@", GameConfig.instance.GetPrefAsString("LK", ""))
           .Replace("@GIID@", GameConfig.instance.GetPrefAsString("GIID", "0"))
           .Replace("@ISDEMO@", VersionCheck.instance.IsProperlyLicensed() ? "1" : "0")
           .Replace("@PC@", GameConfig.instance.GetPrefAsString("PC", "0"))
           .Replace("@PSD@", WWW.EscapeURL(envelope));
           
        // Only the part before "?" is logged, which keeps the query values out of the log.
        Debug.Log("Hitting URL: " + url.Split('?')[0]);
        WWW w = new WWW(url);
        yield return w;
    }
}
