/*
 * Asks the game's web service for update and balance data when Start runs, and decides whether the
 * game is licensed. Licensing compares the stored CS preference with an MD5 checksum built from
 * the stored license key and the game id. CheckLicense fetches and stores a new key and checksum.
 * Request URLs carry @NAME@ placeholders filled from preferences and machine details.
 * SubmitLicense starts the check, and callers poll GetLicensingResponse, which stays null until a
 * reply is handled.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Result of one license submission: whether it succeeded, and the message to show.
/// </summary>
public class LicenseCheckResponse {
  public bool isOk;
  public string msg;
  public LicenseCheckResponse(bool i, string m) { isOk = i; msg = m; }
}

public class VersionCheck : MonoBehaviour {
  private static VersionCheck s_Instance;

  public bool doCheck;
  public string newestVersion;
  public string giid;
  public string downloadUrl;
  public ReminderGUI reminderGui;

  public bool doForceToScene0 = true;

  public bool debugFakeUnregistered = false;

  public int allowedDemoTime = (3600); // in secs
  
  public static VersionCheck instance {
    get {
      if(s_Instance == null) s_Instance = FindObjectOfType(typeof(VersionCheck)) as VersionCheck;
      return(s_Instance);
    }
  }

  public int gameId {
    get {
      return(DistributionPolicy.gameId);
    }
  }

  protected string upgradeCheckUrl = "http://www.gamestudio.example/games/check/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&isd=@ISDEMO@&lk=@LK@&giid=@GIID@&pc=@PC@&res=@RESOLUTION@&env=@ENV@&quality=@QUALITY@&card=@CARDDATA@";

  protected string licenseCheckUrl = "http://www.gamestudio.example/licenses/check/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&lk=@LK@&giid=@GIID@&pc=@PC@&res=@RESOLUTION@&env=@ENV@&quality=@QUALITY@&card=@CARDDATA@";

  protected string balanceUpdateUrl = "http://www.gamestudio.example/be/update/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&isd=@ISDEMO@&lk=@LK@&giid=@GIID@&pc=@PC@&res=@RESOLUTION@&env=@ENV@&quality=@QUALITY@&card=@CARDDATA@";

  protected string _buyUrl = "http://www.gamestudio.example/games/buy/@GAMEID@";
  public string buyUrl {
    get {
      return(PerformSubstitutions(_buyUrl));
    }
  }

  /// <summary>
  /// Unlicensed time is the allowance minus the PT preference: with 3600 and a PT of 1000 this
  /// gives 2600, and it goes negative once PT exceeds the allowance. Licensed copies get the full
  /// allowance.
  /// </summary>
  public int RemainingDemoTime() {
    if(IsProperlyLicensed()) {
      return(allowedDemoTime);
    }
    else {
      return((int)(allowedDemoTime - GameConfig.instance.GetPref("PT", 0)));
    }
  }

  void Start() {
    // The update check is skipped in the web player and when the cu preference is off; balance
    // data follows its own be preference.
    if(DistributionPolicy.checkForUpdates && GameConfig.instance.GetPref("cu", true) == true
       && doCheck == true && MachineCapabilities.isWebPlayer == false)
      StartCoroutine(CheckForNewVersion());

    if(DistributionPolicy.submitBalanceData && GameConfig.instance.GetPref("be", true) == true && doCheck == true)
      StartCoroutine(GetUpdatedBalanceData());
    if(!MachineCapabilities.isWebPlayer && !IsProperlyLicensed()) {
      int remTime = instance.RemainingDemoTime();
      int tTime = instance.allowedDemoTime;
      float timeRatio = ((float)remTime/(float)tTime);
      int remTimeM = (int)(timeRatio * (float)tTime);
      if(remTimeM < 0) remTimeM = 0;
    }
  }
  
  private bool haveCheckedLicense = false;
  private bool isLicensed = false;
  public bool IsProperlyLicensed() {
    // Without internal DRM every copy counts as licensed, and the debug flag forces the unlicensed
    // path.
    if(!DistributionPolicy.useInternalDRM) return(true);
    if(debugFakeUnregistered == true) return(false);
    if(!haveCheckedLicense) {
      string lk = GameConfig.instance.GetPrefAsString("LK", "");
      // The result is rebuilt from preferences while haveCheckedLicense is false, and CheckLicense
      // sets it false again after storing a new key.
      if(CalcChecksum(lk, gameId) == GameConfig.instance.GetPrefAsString("CS", "")) isLicensed = true;
      else isLicensed = false;
    }
    return(isLicensed);
  }

  protected string CalcChecksum(string email, int gameId) {
    // Joins the key, the game id and a fixed suffix with '|' and hashes the result; CheckLicense
    // compares the server's checksum with this same value.
    return(CodingHelper.Md5Sum(email + "|" + gameId + "|Random.Range"));
  }

  
  // Version
  
  public IEnumerator GetUpdatedBalanceData() {
    string url = PerformSubstitutions(balanceUpdateUrl);
    WWW www = new WWW(url);
    yield return(www);
    if(www.error == null) {
      // The reply is a checksum and a payload separated by a space. The payload is accepted only
      // if the checksum built from the GIID preference matches it, and it is stored only when the
      // parsed index is above -1.
      string[] s = www.data.Split(new char[]{' '});
      string checksum = CodingHelper.Md5Sum(GameConfig.instance.GetPrefAsString("GIID","0") + "|" + s[1] + "|GetPrefAsString");
      if(checksum == s[0]) {
        string[] chunks = s[1].Split(new char[]{'|'});
        int balanceIndex = InputHelper.ParseInt(chunks[0]);
        if(balanceIndex > -1) {
          GameConfig.instance.SetPref("bi", balanceIndex);
          GameConfig.instance.SetPref("bd", chunks[1]);
        }
      }
    }
    else {
      Debug.Log("Got an error checking for updated balance data: " + www.error);
    }
  }

  private string PerformSubstitutions(string url) {
    string newUrl = url;
    // Tokens are replaced in turn, and tokens missing from a template are left as they are; any
    // system other than Windows is reported as macos.
    newUrl = newUrl.Replace("@QUALITY@", ((int)QualitySettings.currentLevel).ToString());
    newUrl = newUrl.Replace("@PLATFORM@", (MachineCapabilities.CurrentOS == OSPlatform.WINDOWS) ? "windows" : "macos");
    newUrl = newUrl.Replace("@RESOLUTION@", MachineCapabilities.ResolutionDetails);
    newUrl = newUrl.Replace("@ENV@", (MachineCapabilities.isWebPlayer) ? "web" : "standalone");
    newUrl = newUrl.Replace("@CARDDATA@", MachineCapabilities.CardDetails);
    newUrl = newUrl.Replace("@GAMEID@", gameId.ToString());
    newUrl = newUrl.Replace("@VERSION@", Properties.instance.Get("Version"));
    newUrl = newUrl.Replace("@PT@", GameConfig.instance.GetPrefAsString("PT", "0"));
    newUrl = newUrl.Replace("@ISDEMO@", (IsProperlyLicensed())?"1":"0");
    newUrl = newUrl.Replace("@LK@", GameConfig.instance.GetPrefAsString("LK", ""));
    newUrl = newUrl.Replace("@GIID@", GameConfig.instance.GetPrefAsString("GIID", "0"));
    newUrl = newUrl.Replace("@PC@", GameConfig.instance.GetPrefAsString("PC", "0"));
    return(newUrl);
  }
  
  public IEnumerator CheckForNewVersion() {
    string url = PerformSubstitutions(upgradeCheckUrl);
    WWW www = new WWW(url);
    yield return www;
    if(www.error == null) {
      // The reply holds the version, the install id and the download address, separated by spaces.
      // All three are kept only when the id parses as a positive number, and the id is stored as a
      // preference and then read back into giid.
      string[] s = www.data.Split(new char[]{' '});
      int newGiid = InputHelper.ParseInt(s[1]);
      if(newGiid > 0) {
        newestVersion = s[0];
        GameConfig.instance.SetPref("GIID", s[1]);
        giid = GameConfig.instance.GetPrefAsString("GIID", "0");
        downloadUrl = s[2];
      }
      else {
        Debug.Log("Got something weird from the server: '" + www.data + "'!");
      }
    }
    else {
      Debug.Log("Got an error checking for update: " + www.error);
    }
  }
  
  // License processing:
  protected LicenseCheckResponse lcr = null;
  public LicenseCheckResponse GetLicensingResponse() {
    return(lcr);
  }

  public void SubmitLicense(string email) {
    // Clearing the previous response lets pollers tell that a new check is under way.
    lcr = null;
    StartCoroutine(CheckLicense(email));
  }

  public IEnumerator CheckLicense(string email) {
    // Only the game, version, platform, play time, key, install and PC tokens are replaced here,
    // with the submitted email used as the key; the other placeholders stay in the URL.
    string url = licenseCheckUrl;
    
    url = url.Replace("@GAMEID@", gameId.ToString());
    url = url.Replace("@VERSION@", Properties.instance.Get("Version"));
    url = url.Replace("@PLATFORM@", (MachineCapabilities.CurrentOS == OSPlatform.WINDOWS) ? "windows" : "macos");
    url = url.Replace("@PT@", GameConfig.instance.GetPrefAsString("PT", "0"));
    url = url.Replace("@LK@", email);
    url = url.Replace("@GIID@", GameConfig.instance.GetPrefAsString("GIID", "0"));
    url = url.Replace("@PC@", GameConfig.instance.GetPrefAsString("PC", "0"));
    WWW www = new WWW(url);
    yield return www;
    bool isOk = false;
    string msg = "";
    if(www.error == null) {
      // The reply is '|'-separated: OK followed by a checksum, or another status followed by a
      // message that is shown to the player.
      string[] s = www.data.Split(new char[]{'|'});
      string checksum = "";
      if(s[0] == "OK") {
        checksum = s[1];
        if(checksum == CalcChecksum(email, gameId)) {
          isOk = true;
          // Clearing the flag makes the next IsProperlyLicensed call rebuild its result from the
          // key and checksum stored here.
          haveCheckedLicense = false;
          GameConfig.instance.SetPref("LK", email);
          GameConfig.instance.SetPref("CS", checksum);
          msg = "Thank you for purchasing this game!  We hope you will enjoy playing it as much as we have enjoyed making it!";
        }
        else {
          isOk = false;
          msg = "There was a problem validating the server's response.  Please make sure you are running the latest version of the game!";
        }
      }
      else {
        isOk = false;
        msg = s[1];
      }
    }
    else {
      isOk = false;
      msg = "Encountered an error contacting server:\n" + www.error;
    }
    // Every branch above reaches this line, so a completed check leaves a response for the poller.
    lcr = new LicenseCheckResponse(isOk, msg);
  }
}
