/*
 * Owns the Sound definitions, gives each one its own audio source, and drives them from
 * LateUpdate. Setup waits for the game's preferences: until they load, each LateUpdate retries
 * Initialize. Initialize reads the music and effects switches, registers preference and pause
 * callbacks, and maps clip names to sounds. After that, StartSound and StopSound only mark
 * requests on a Sound, and the next LateUpdate calls Update on each sound whose category is
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundFactory : MonoBehaviour
{
  private Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();
  private bool playMusic = false;
  private bool playSfx = false;
  private bool isReady = false;
  public GameObject audioSourceTemplate;
  public Sound[] soundDefs;
  private bool isStarted = false;
  private bool isDying = false;
  private bool isPaused = false;

  private PreferencesCallback GetMusicDelegate() {
    return (object v) => {
      // Toggling music starts or stops the music sounds, and the component stays enabled, keeping
      // LateUpdate running, while either category is on.
      if((bool)v)
        StartMusic();
      else
        StopMusic();
      enabled = playSfx || playMusic;
    };
  }

  private PreferencesCallback GetSFXDelegate() {
    return (object v) => {
      playSfx = (bool)v;
      enabled = playSfx || playMusic;
    };
  }

  public virtual void OnStart() { }

  public void Initialize() {
    // Without loaded preferences nothing is set up and isReady stays false, so LateUpdate calls
    // this again next frame.
    if(GameConfig.instance.prefsAreLoaded == false) return;
    playMusic = GameConfig.instance.GetPref("pm", true);
    GameConfig.instance.AddPrefCallback("pm", GetMusicDelegate());
    playSfx = GameConfig.instance.GetPref("ps", true);
    GameConfig.instance.AddPrefCallback("ps", GetSFXDelegate());
    foreach(Sound snd in soundDefs) {
      snd.factory = this;
      if(snd.sound != null) {
        // Sounds are keyed by clip name, so a later definition with the same clip replaces the
        // earlier map entry, though it still gets its own source.
        sounds[snd.sound.name] = snd;
        GameObject ag = (GameObject)Instantiate(audioSourceTemplate, Vector3.zero, Quaternion.identity);
        snd.SetAudioSource(ag.audio);
        if(snd.startOnWake == true && playMusic == true) {
          snd.Update();
        }
      }
    }
    isReady = true;
    // Sounds pause when either flag passed to the pause callback is set.
    PauseState.AddPauseCallback((bool p, bool mp) => UpdatePauseState(p || mp));
  }
  public void Start() {
    if(!isStarted) {
      isStarted = true;
      OnStart();
    }
  }

  
  public virtual void OnDestroy() { }

  public void SelfDestruct() {
    if(!isDying) {
      isDying = true;
      OnDestroy();
      Destroy(gameObject);
    }
  }
  private void StartMusic() {
    playMusic = true;
    foreach(Sound snd in soundDefs) {
      // Only wake music is restarted here; other music waits for a new StartSound.
      if(snd.sound != null && snd.startOnWake == true && snd.isMusic == true) {
        snd.Update();
      }
    }
  }
  private void StopMusic() {
    playMusic = false;
    foreach(Sound snd in soundDefs) {
      if(snd.sound != null && snd.isMusic == true) {
        snd.Stop();
      }
    }
  }
  public void StartSound(string name, Vector3 pos) {
    if(isReady == false) return;
    if(sounds.ContainsKey(name)) {
      Sound snd = sounds[name];
      // Requests for a muted category are dropped; if the muted sound has a chain, the chained
      // sound is marked to start on wake instead.
      if((snd.isMusic == true && playMusic == true) || (snd.isMusic == false && playSfx == true)) {
        snd.nextPolyphony++;
        snd.wasStartRequested = true;
        // Marking music as a wake sound is what lets LateUpdate keep updating it, because music is
        // updated only when startOnWake is set.
        if(snd.isMusic == true) snd.startOnWake = true;
      }
      else {
        if(snd.chainSound != "") sounds[snd.chainSound].startOnWake = true;
      }
    }
    else Debug.LogWarning("Couldn't find sound named '" + name + "'!");
  }

  public void StopSound(string name, Vector3 pos) {
    if(playSfx == false || isReady == false) return;
    if(sounds.ContainsKey(name)) {
      Sound snd = sounds[name];
      snd.wasStopRequested = true;
    }
    else Debug.LogWarning("Couldn't find sound named '" + name + "'!");
  }

  private void UpdatePauseState(bool pauseState) {
    if(pauseState && !isPaused) {
      isPaused = true;
      foreach(Sound snd in sounds.Values) {
        snd.paused = true;
      }
    }
    else if(!pauseState && isPaused) {
      isPaused = false;
      foreach(Sound snd in sounds.Values) {
        snd.paused = false;
      }
    }
  }
  void LateUpdate() {
    // The frame that initializes updates no sounds.
    if(isReady == false && GameConfig.instance.prefsAreLoaded) {
      Initialize();
    }
    else {
      foreach(Sound snd in sounds.Values) {
        if((playMusic == true && snd.isMusic == true && snd.startOnWake == true) || (playSfx == true && snd.isMusic == false))
          snd.Update();
      }
    }
  }

  private static SoundFactory s_Instance;
  public static SoundFactory instance {
    get {
      // The instance is found once by searching the scene and then cached until OnApplicationQuit
      // clears it.
      if(s_Instance == null) s_Instance = FindObjectOfType(typeof(SoundFactory)) as SoundFactory;
      return(s_Instance);
    }
  }
  void OnApplicationQuit() {
    s_Instance = null;
  }
}
