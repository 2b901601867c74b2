/*
 * Holds one clip's playback settings and per-frame state for the factory that owns it. The clip is
 * not played directly: the factory's StartSound and StopSound raise counters and flags here, and
 * the factory's LateUpdate then calls Update. Update turns the requests gathered since the last
 * call into one play decision, sets volume and pitch, and may start a chained sound.
 * SetAudioSource must run before Update, Stop or the paused setter, because each of them uses the
 * source.
 */
using UnityEngine;
using System;

[Serializable]
public class Sound
{
  private SoundFactory _factory;

  public AudioClip sound;

  public float baseVolume = 0.5f;
  public float polyphonyIncrement = 0.05f;
  public int maxPolyphony = 5;
  public bool isOneAtATime = false;
  public bool isContinuous = false;
  public bool isMusic = false;
  public bool startOnWake = false;
  public bool usePitchBending = false;
  public float minPitch = 0.95f;
  public float maxPitch = 1.05f;
  public string chainSound;
  public float chainAfter = 0.0f;
  private float elapsedPlayTime = 0.0f;

  private int curPolyphony = 0;
  private int newPolyphony = 0;
  private bool startRequested = false;
  private bool stopRequested = false;
  private bool isPaused = false;


  private AudioSource source;
  public void SetAudioSource(AudioSource src) {
    source = src;
    // Parenting the source to the main camera at zero offset keeps it on the listener, so playback
    // is not placed in the world.
    source.transform.parent = Camera.main.transform;
    source.transform.localPosition = Vector3.zero;
    source.clip = sound;
    source.volume = 1f;
    if (isContinuous) {
      source.loop = true;
    }
  }
  public SoundFactory factory {
    get {
      return(_factory);
    }
    set {
      _factory = value;
    }
  }
  public int polyphony {
    get {
      return(curPolyphony);
    }
    set {
      curPolyphony = value;
    }
  }
  public int nextPolyphony {
    get {
      return(newPolyphony);
    }
    set {
      newPolyphony = value;
    }
  }
  public bool wasStartRequested {
    get {
      return(startRequested);
    }
    set {
      startRequested = value;
    }
  }

  public bool wasStopRequested {
    get {
      return(stopRequested);
    }
    set {
      stopRequested = value;
    }
  }

  public bool paused {
    get {
      return(isPaused);
    }
    set {
      // Wake sounds ignore pause requests and keep playing.
      if(startOnWake) return;
      if(value) {
        if(source.isPlaying) {
          isPaused = true;
          source.Stop();
        }
      }
      else {
        if(isPaused) {
          source.Play();
          isPaused = false;
        }
      }
    }
  }
  public bool wasPlaying = false;
  public void Stop() {
    if(source.isPlaying) source.Stop();
    wasPlaying = false;
    elapsedPlayTime = 0.0f;
  }
  public void Update() {
    // Requests counted since the last Update become this frame's polyphony, and the counter
    // restarts at zero for the next frame.
    polyphony = nextPolyphony;
    nextPolyphony = 0;
    // Volume rises with simultaneous requests up to the cap: with the defaults 0.5, 0.05 and 5,
    // three requests give 0.65, and eight give 0.5 + 5 × 0.05 = 0.75.
    float pVol = baseVolume + (((polyphony < maxPolyphony) ? polyphony : maxPolyphony) * polyphonyIncrement);
    // Wake loops restart whenever they are found stopped, and the return skips the chaining and
    // request handling below.
    if(startOnWake && isContinuous) {
      if(!source.isPlaying) {
        source.volume = pVol;
        source.Play();
        wasPlaying = true;
      }
      return;
    }
    if(isOneAtATime) {
      // A continuous one-at-a-time sound plays only while some request arrives every frame, and
      // the first frame with none stops it.
      if(isContinuous) {
        source.volume = pVol;
        if(source.isPlaying) {
          // if playing
          if(polyphony <= 0) {
            source.Stop();
            wasPlaying = false;
          }
        }
        else {
          // if not playing
          if(polyphony > 0) {
            source.pitch = usePitchBending ? UnityEngine.Random.Range(minPitch, maxPitch) : 1.0f;
            source.Play();
            wasPlaying = true;
          }
        }
      }
      else {
        if(polyphony > 0 && !source.isPlaying) {
          source.volume = pVol;
          source.pitch = usePitchBending ? UnityEngine.Random.Range(minPitch, maxPitch) : 1.0f;
          source.Play();
          wasPlaying = true;
        }
      }
    }
    else {
      // Overlapping sounds play one fresh one-shot for each frame with a start request, however
      // many requests that frame gathered.
      if(startRequested) {
        source.pitch = usePitchBending ? UnityEngine.Random.Range(minPitch, maxPitch) : 1.0f;
        source.PlayOneShot(sound, pVol);
        wasPlaying = true;
      }
    }
    if(source.isPlaying) elapsedPlayTime += Time.deltaTime;
    // Clearing wasPlaying makes the chain fire once per play, and Stop also resets the elapsed
    // time.
    if(wasPlaying && elapsedPlayTime >= chainAfter && chainSound != "") {
      factory.StartSound(chainSound, Vector3.zero);
      wasPlaying = false;
    }
    if(stopRequested) Stop();
    startRequested = false;
    stopRequested = false;

  }

}
