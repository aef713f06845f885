/*
 * Plays the game's sound effects through the AudioSource on the same object, with clips loaded
 * once in Start into a name-keyed dictionary. Game code calls the public on... handlers. A
 * "started" handler plays a one-shot clip and records when it ends. Update then switches to a
 * looping bubble track, and an "ended" handler lets the current clip finish before Update stops
 * playback. The lastEvent and soundStopTime fields carry that hand-off between the handlers and
 * Update, and the SFXOn option mutes or unmutes the source every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundsController : MonoBehaviour {
  private Dictionary<string, AudioClip> soundsDic;
  /// <summary>
  /// Name of the last handler called; Update checks it once soundStopTime passes.
  /// </summary>
  private string lastEvent;
  /// <summary>
  /// Real time at which Update acts on lastEvent, or -1 once handled; its default of 0 makes the
  /// first Update just reset it.
  /// </summary>
  private float soundStopTime;
  /// <summary>
  /// Inclusive range of numbered splash clips, loaded as splash01 through splash15.
  /// </summary>
  private int splashStartNum = 1;
  private int splashEndNum = 15;

  void Start () {
    soundsDic = new Dictionary<string, AudioClip>();
    soundsDic.Add("bubble", Resources.Load<AudioClip>("Sounds/bubble"));
    soundsDic.Add("bubble2", Resources.Load<AudioClip>("Sounds/bubble2"));
    soundsDic.Add("clear", Resources.Load<AudioClip>("Sounds/clear"));
    soundsDic.Add("pop", Resources.Load<AudioClip>("Sounds/pop"));
    string splashAudioName;
    for (int i=splashStartNum; i<=splashEndNum; i++) {
      splashAudioName = string.Empty;
      // Pads to two digits, so 7 becomes "07" and 12 stays "12".
      if (i < 10) {
        splashAudioName += "0";
      }
      splashAudioName = "splash" + splashAudioName + i;
      soundsDic.Add(splashAudioName, Resources.Load<AudioClip>("Sounds/" + splashAudioName));
    }

    // Option read from Options.dat, defaulting to on; volume is only 0 or 1.
    if (PlayerPrefsToFile.GetBool("SFXOn", true, "Options.dat") == true) {
      GetComponent<AudioSource>().volume = 1;
    }
    else {
      GetComponent<AudioSource>().volume = 0;
    }
  }
	
	void Update () {
    // Re-read each frame so toggling the option takes effect while playing.
    if (PlayerPrefsToFile.GetBool("SFXOn", true, "Options.dat") == true) {
      GetComponent<AudioSource>().volume = 1;
    }
    else {
      GetComponent<AudioSource>().volume = 0;
    }
    
    if (soundStopTime != -1 && Time.realtimeSinceStartup >= soundStopTime) {
      soundStopTime = -1;
      AudioClip clip;
      // After the start splash ends, loop the bubble clip until onFloodFillEnded.
      if (lastEvent == "onFloodFillStarted") {
        GetComponent<AudioSource>().Stop();
        soundsDic.TryGetValue("bubble", out clip);
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
      }
      else if (lastEvent == "onFloodFillEnded") {
        GetComponent<AudioSource>().Stop();
      }
      else if (lastEvent == "onClearStarted") {
        GetComponent<AudioSource>().Stop();
        soundsDic.TryGetValue("bubble2", out clip);
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
      }
      else if (lastEvent == "onClearEnded") {
        GetComponent<AudioSource>().Stop();
      }
    }
	}

  public void onFloodFillStarted() {
    lastEvent = "onFloodFillStarted";
    GetComponent<AudioSource>().Stop();
    string audioFillSplashName = "splash";
    // Random.value from 0 to 1 times 14, rounded, plus 1 gives 1 to 15; for example, 0.5 gives 7 +
    // 1 = 8, so "splash08".
    int randomSplash = (int)Mathf.Round(Random.value * (splashEndNum - 1)) + 1;
    if (randomSplash < 10) {
      audioFillSplashName += "0";
    }
    audioFillSplashName += randomSplash;
    AudioClip clip;
    soundsDic.TryGetValue(audioFillSplashName, out clip);
    GetComponent<AudioSource>().clip = clip;
    // Real time is used so the timing is unaffected by Time.timeScale.
    soundStopTime = Time.realtimeSinceStartup + GetComponent<AudioSource>().clip.length;
    GetComponent<AudioSource>().loop = false;
    GetComponent<AudioSource>().Play();
  }

  public void onFloodFillEnded() {
    lastEvent = "onFloodFillEnded";
    GetComponent<AudioSource>().loop = false;
    // Remaining time of the current clip: a 2.0 s clip at 0.5 s ends 1.5 s from now, and turning
    // loop off lets it play out.
    soundStopTime = Time.realtimeSinceStartup + GetComponent<AudioSource>().clip.length - GetComponent<AudioSource>().time;
  }

  public void onClearStarted() {
    lastEvent = "onClearStarted";
    GetComponent<AudioSource>().Stop();
    AudioClip clip;
    // The clear clip plays once, then Update loops bubble2 until onClearEnded.
    soundsDic.TryGetValue("clear", out clip);
    GetComponent<AudioSource>().clip = clip;
    soundStopTime = Time.realtimeSinceStartup + GetComponent<AudioSource>().clip.length;
    GetComponent<AudioSource>().loop = false;
    GetComponent<AudioSource>().Play();
  }

  public void onClearEnded() {
    lastEvent = "onClearEnded";
    GetComponent<AudioSource>().loop = false;
    soundStopTime = Time.realtimeSinceStartup + GetComponent<AudioSource>().clip.length - GetComponent<AudioSource>().time;
  }

  /// <summary>
  /// Plays pop at once without setting soundStopTime, so no later switch is scheduled.
  /// </summary>
  public void onColorButtonSelected() {
    lastEvent = "onColorButtonSelected";
    GetComponent<AudioSource>().Stop();
    AudioClip clip;
    soundsDic.TryGetValue("pop", out clip);
    GetComponent<AudioSource>().clip = clip;
    GetComponent<AudioSource>().loop = false;
    GetComponent<AudioSource>().Play();
  }
}
