using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

//-----------------------------------------------
//  AudioManager
//-----------------------------------------------
public class AudioManager : MonoBehaviour {

	/// <summary>
	/// the intance.
	/// </summary>
	private static AudioManager instance;

	/// <summary>
	/// [CachedAccess] is the existence of the AudioManager instance.
	/// </summary>
	private static bool is_exist = false;

	/// <summary>
	/// flag for the debug display.
	/// </summary>
	public bool DebugMode = false;

	/// <summary>
	/// flag for muting all playback.
	/// </summary>
	public bool MuteMode = false;

	/// <summary>
	/// the maximum volume of Bgm.
	/// </summary>
	public float MAX_VOLUME = 1f;

	/// <summary>
	/// the volume of Bgm
	/// </summary>
	[Range(0f, 1f)]
	public float TargetVolume = 1f;

	/// <summary>
	/// the time a fade takes
	/// </summary>
	[System.NonSerialized]
	public float TimeToFade = 3f;

	/// <summary>
	/// the ratio of CrossFade
	/// </summary>
	[Range(0f, 1f)]
	public float CrossFadeRatio = 1f;

	/// <summary>
	/// the AudioSource for playing bgm currently.
	/// </summary>
	[System.NonSerialized]
	public AudioSource CurrentAudioSource;

	/// <summary>
	/// the AudioSource for se.
	/// </summary>
	[System.NonSerialized]
	public AudioSource SeAudioSource;

	//---------------------------------------------------------
	/// <summary>
	/// this members is private
	/// </summary>
	/// the AudioSource.
	/// two AudioSources for fade.
	List<AudioSource> AudioSources;

	/// <summary>
	/// BGM and SE clips share one dictionary keyed by the name they were asked for. A BGM and an SE
	/// with the same name share one entry, and whichever loads first wins.
	/// </summary>
	Dictionary<string, AudioClip> AudioClipDict;

	IEnumerator fadeOutCoroutine;
	IEnumerator fadeInCoroutine;
	//----------------------------------------------------------

	/// <summary>
	/// Gets the AudioManagerInstance.
	/// </summary>
	/// <value>The instance.</value>
	public static AudioManager Instance {

		// After the first access, the cached instance is returned without further checks. On
		// creation, Awake runs inside AddComponent, so the audio sources exist before this
		// returns. The object survives scene loads.
		get {
			if ( is_exist ) {
				return instance;
			}
			is_exist = true;

			if (instance == null) {
				instance = new GameObject ("AudioManager").AddComponent<AudioManager> ();
				DontDestroyOnLoad (instance.gameObject);
				if (instance == null) {
					Debug.LogError (typeof(AudioManager) + "is nothing");
				}
			}

			return instance;

		}

	}

	/// <summary>
	/// Gets the sub Bgm AudioSource.
	/// </summary>
	/// <value>The sub Bgm AudioSource.</value>
	public AudioSource SubAudioSource {
			
		// Returns whichever of the two BGM sources is not current. When CurrentAudioSource is
		// null, that is the first source.
		get {
			// NullReferenceException対策
			if ( AudioSources == null ) {
				return null;
			}
			foreach (var source in AudioSources) {
				if (source != CurrentAudioSource) {
					return source;
				}
			}
			return null;
		}

	}

	public void Awake() {

		// Two looping BGM sources let one fade out while the other fades in. Both start silent.
		AudioSources = new List<AudioSource>();

		// Bgm
		AudioSources.Add( gameObject.AddComponent<AudioSource>() );
		AudioSources.Add( gameObject.AddComponent<AudioSource>() );
		foreach (var source in AudioSources) {
			source.playOnAwake = false;
			source.volume = 0;
			source.loop = true;
		}

		// Se
		SeAudioSource = gameObject.AddComponent<AudioSource>();
		SeAudioSource.playOnAwake = false;
		SeAudioSource.volume = 1f;
		SeAudioSource.loop = false;

		// AudioClip
		AudioClipDict = new Dictionary<string, AudioClip>();

		// AudioListener
		var listeners = FindObjectsOfType (typeof(AudioListener));
		// Also true when no active AudioListener exists at all, so audio is still heard in a scene
		// without one.
		if ( listeners.All (o => !((AudioListener)o).enabled) ) {
			// AudioListenerがない
			gameObject.AddComponent<AudioListener>();
		}

	}

	/// <summary>
	/// On guiTest.
	/// </summary>
	public void OnGUI() {
		// Showing Debug Display.
		if ( DebugMode ) {
			if ( AudioClipDict.Count == 0 ) {
				GUI.Box(new Rect(10, 10, 200,50), "BGM Manager(Debug Mode)");
				GUI.Label (new Rect (10, 35, 80, 20), "Audio clips not found.");
				return;
			}

			// The box height grows by 25 per loaded clip to fit the Play rows.
			GUI.Box(new Rect(10, 10, 200,150 + AudioClipDict.Count * 25), "BGM Manager(Debug Mode)");
			int index = 0;
			GUI.Label (new Rect (20, 30 + ((index++)*20), 180, 20), "Target Volume : " + TargetVolume.ToString("0.00"));
			GUI.Label (new Rect (20, 30 + ((index++)*20), 180, 20), "Time to Fade : " + TimeToFade.ToString("0.00"));
			GUI.Label (new Rect (20, 30 + ((index++)*20), 180, 20), "Crossfade Ratio : " + CrossFadeRatio.ToString("0.00"));

			index = 0;
			foreach( AudioClip clip in AudioClipDict.Values ) {
				var isPlaying = (CurrentAudioSource != null && CurrentAudioSource.clip == clip);
				if (GUI.Button (new Rect (20, 100+ (index*25), 40, 20), "Play")) {
					PlayBgm (clip.name);
				}
				var bgmName = string.Format ("[{0}] {1}", isPlaying ? "X" : "_", clip.name);
				GUI.Label (new Rect (70, 100 + (index*25), 1000, 20), bgmName);
				index++;
			}
			if (GUI.Button (new Rect (20, 100 + ((index++)*25), 180, 20), "Stop")) {
				StopBgm ();
			}
			if (GUI.Button (new Rect (20, 100 + ((index++)*25), 180, 20), "Stop Immediately")) {
				StopBgmImmediately ();
			}
		}
	}

	/// <summary>
	/// Plaies the Bgm.
	/// </summary>
	/// <param name="bgmName">Bgm name.</param>
	public void PlayBgm(string bgmName) {
		// Blocks only new playback; whatever is already playing keeps playing.
		if ( MuteMode ) return;

		if (!isExistBgm (bgmName)) {
			Debug.LogError ( string.Format ("BGM名[{0}]が見つかりません。", bgmName));
			return;
		}
		// Requesting the current track again does nothing, so it is not restarted.
		if (CurrentAudioSource != null && CurrentAudioSource.clip == AudioClipDict [bgmName]) {
			return;
		}
		// Running fades must stop first. Otherwise a finishing fadeOut would stop a source being
		// reused here and clear its clip.
		stopFadeOut ();
		stopFadeIn ();
		StopBgmImmediately ();
		// StopBgmImmediately has nulled CurrentAudioSource, so this is always the first source.
		CurrentAudioSource = SubAudioSource;
		CurrentAudioSource.clip = AudioClipDict [bgmName];
		CurrentAudioSource.volume = TargetVolume;
		CurrentAudioSource.Play ();
	}

	/// <summary>
	/// Plaies the Bgm with the CrossFade.
	/// </summary>
	/// <param name="bgmName">Bgm name.</param>
	public void PlayBgmCrossFade(string bgmName) {
		if ( MuteMode ) return;

		if (!isExistBgm (bgmName)) {
			Debug.LogError ( string.Format ("BGM名[{0}]が見つかりません。", bgmName));
			return;
		}
		if (CurrentAudioSource != null && CurrentAudioSource.clip == AudioClipDict [bgmName]) {
			return;
		}
		stopFadeOut ();
		stopFadeIn ();
		// The old track fades out on one source while the new one fades in on the other. With
		// TimeToFade 3: ratio 1 gives delay 0 (full overlap), 0.5 gives 1.5 s, and 0 gives 3 s
		// (starts after the old track ends).
		StopBgm ();
		var delay = TimeToFade * (1 - CrossFadeRatio);
		CurrentAudioSource = SubAudioSource;
		CurrentAudioSource.clip = AudioClipDict [bgmName];
		// Fades from whatever volume the new source currently has. It is 0 after a completed
		// fade-out.
		fadeInCoroutine = fadeIn (CurrentAudioSource, TimeToFade, CurrentAudioSource.volume, TargetVolume, delay);
		StartCoroutine (fadeInCoroutine);
	}

	/// <summary>
	/// Stops the Bgm slowly.
	/// </summary>
	public void StopBgm() {
		// CurrentAudioSource keeps pointing at the fading source until another track starts.
		if (CurrentAudioSource != null) {
			stopFadeOut ();
			fadeOutCoroutine = fadeOut (CurrentAudioSource, TimeToFade, CurrentAudioSource.volume, 0);
			StartCoroutine (fadeOutCoroutine);
		}
	}

	/// <summary>
	/// Stops the Bgm immediately.
	/// </summary>
	public void StopBgmImmediately() {
		// Only drops the references; it does not stop running coroutines. PlayBgm calls stopFadeIn
		// and stopFadeOut before this.
		fadeInCoroutine = null;
		fadeOutCoroutine = null;
		foreach (var source in AudioSources) {
			source.Stop ();
		}
		CurrentAudioSource = null;
	}

	/// <summary>
	/// Bgm FadeInction.
	/// </summary>
	/// <returns>The fade.</returns>
	/// <param name="bgm">Bgm.</param>
	/// <param name="timeToFade">Time to fade.</param>
	/// <param name="fromVolume">From volume.</param>
	/// <param name="toVolume">Volume to.</param>
	/// <param name="delay">Delay.</param>
	private IEnumerator fadeIn(AudioSource bgm, float timeToFade, float fromVolume, float toVolume, float delay) {
		// Play is deferred until after the delay, so the source stays silent during it.
		if (delay > 0f) {
			yield return new WaitForSeconds (delay);
		}

		var startTime = Time.time;
		bgm.Play ();
		while (true) {
			var spentTime = Time.time - startTime;
			// Time.time is scaled time, so fades freeze while Time.timeScale is 0. Past the end,
			// the volume snaps to exactly toVolume.
			if (spentTime > timeToFade) {
				bgm.volume = toVolume;
				fadeInCoroutine = null;
				break;
			}
			var rate = spentTime / timeToFade;
			var vol = Mathf.Lerp (fromVolume, toVolume, rate);
			bgm.volume = vol;
			yield return null;
		}
	}

	/// <summary>
	/// Bgm FadeOutction.
	/// </summary>
	/// <returns>The fade.</returns>
	/// <param name="bgm">Bgm.</param>
	/// <param name="timeToFade">Time to fade.</param>
	/// <param name="fromVolume">From volume.</param>
	/// <param name="toVolume">Volume to.</param>
	private IEnumerator fadeOut(AudioSource bgm, float timeToFade, float fromVolume, float toVolume) {
		var startTime = Time.time;
		while (true) {
			var spentTime = Time.time - startTime;
			if (spentTime > timeToFade) {
				bgm.volume = toVolume;
				bgm.Stop ();
				// Clearing the clip stops PlayBgm's same-track check from matching this source.
				bgm.clip = null;
				fadeOutCoroutine = null;
				break;
			}
			var rate = spentTime / timeToFade;
			var vol = Mathf.Lerp (fromVolume, toVolume, rate);
			bgm.volume = vol;
			yield return null;
		}
	}

	/// <summary>
	/// Stops the Bgm's fade in ction.
	/// </summary>
	private void stopFadeIn() {
		if (fadeInCoroutine != null) {
			StopCoroutine (fadeInCoroutine);
		}
		fadeInCoroutine = null;
	}

	/// <summary>
	/// Stops the Bgm's fade out ction.
	/// </summary>
	private void stopFadeOut() {
		if (fadeOutCoroutine != null) {
			StopCoroutine (fadeOutCoroutine);
		}
		fadeOutCoroutine = null;
	}

	/// <summary>
	/// Playes the se.
	/// </summary>
	/// <param name="seName">Se name.</param>
	/// <param name="volume">Volume.</param>
	public void PlaySe(string seName, float volume = 1f) {
		if ( MuteMode ) return;

		if (!isExistSe (seName)) {
			Debug.LogError ( string.Format ("SE名[{0}]が見つかりません。", seName));
			return;
		}
		// PlayOneShot on the shared source lets overlapping effects play without cutting each
		// other off. The volume is scaled by SeAudioSource.volume.
		SeAudioSource.PlayOneShot (AudioClipDict [seName],volume);
	}

	/// <summary>
	/// Ises the exist Bgm.
	/// </summary>
	/// <returns><c>true</c>, if exist Bgm was ised, <c>false</c> otherwise.</returns>
	/// <param name="fileName">File name.</param>
	private bool isExistBgm(string fileName) {
		if ( AudioClipDict.ContainsKey(fileName) ) {
			return true;
		}
		// Loads lazily and caches under fileName, so later lookups by the same name hit.
		var clip = Resources.Load<AudioClip>("Audio/BGM/" + fileName);
		if (clip != null) {
			AudioClipDict.Add (fileName, clip);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ises the exist se.
	/// </summary>
	/// <returns><c>true</c>, if exist se was ised, <c>false</c> otherwise.</returns>
	/// <param name="fileName">File name.</param>
	private bool isExistSe(string fileName) {
		if ( AudioClipDict.ContainsKey(fileName) ) {
			return true;
		}
		var clip = Resources.Load<AudioClip>("Audio/SE/" + fileName);
		if (clip != null) {
			AudioClipDict.Add (fileName, clip);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Name the load bgm.
	/// </summary>
	/// <param name="fileName">File name.</param>
	public void LoadBgm(string fileName) {
		// Preloads the clip into the cache, so the first PlayBgm does not call Resources.Load.
		isExistBgm (fileName);
	}

	/// <summary>
	/// Name the load se.
	/// </summary>
	/// <param name="fileName">File name.</param>
	public void LoadSe(string fileName) {
		isExistSe (fileName);
	}

}
