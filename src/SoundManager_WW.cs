/*
 * Plays sound effects and three looping music tracks, using AudioSources it adds to its own
 * GameObject. Start registers this component as the shared manager for the nested Sound class. It
 * then builds one Sound per effect type in a Hashtable keyed by SoundType, and creates the level,
 * end-level and menu music sources. Each Sound keeps a small pool of sources so one-shots can
 * overlap, and it uses its first source, with a reference count, for loops. Music changes run as
 * volume fade coroutines on this component, so StopAllCoroutines cancels any fade in progress.
 * Muted and MusicMuted push mute settings down to the sources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager_WW : MonoBehaviour {

	/// <summary>
	/// Keys for soundMap. NONE gets no entry in Start, so playing it finds null and does nothing.
	/// </summary>
	public enum SoundType {
		NONE,
		SushiPrep,
		DishAppear,
		DishPickup,
		DishWash,
		TimerTick,
		CustomerSit,
		CustomerEat,
		CustomerLeave,
		CustomerLeaveAngry,
		CustomerRightDrink,
		CustomerWrongDrink,
		MinigameStart,
		ResultBad,
		ResultOk,
		ResultGood,
		PopupAppear,
		GenClick_01
	}

	public enum SoundGroup {
		NONE,
		Rotate,
		CardFlip,
		Match,
		GenClick,
	}

	/// <summary>
	/// The music sources are kept apart from the effect pools, so MusicMuted can silence music
	/// without touching effects.
	/// </summary>
	private AudioSource backgroundMusicSource;
	private AudioSource backgroundEndLevelMusicSource;
	private AudioSource menuMusicSource;
	/// <summary>
	/// muted applies to effect sources; musicMuted applies to the three music sources.
	/// </summary>
	private bool muted;
	private bool musicMuted;

	/// <summary>
	/// playEffects gates only PlaySound and PlayLoop, so StopLoop and Reset still work while it is
	/// false. playBackgroundMusic is read only by StartMenuMusic; the level-music fades do not
	/// check it.
	/// </summary>
	public bool playEffects;
	public bool playBackgroundMusic;

	public AudioClip backgroundLevelMusic;
	public AudioClip backgroundEndLevelMusic;
	public AudioClip backgroundMenuMusic;

	public AudioClip SushiPrep;
	public AudioClip DishAppear;
	public AudioClip DishPickup;
	public AudioClip DishWash;
	public AudioClip TimerTick;
	public AudioClip CustomerSit;
	public AudioClip CustomerEat;
	public AudioClip CustomerLeave;
	public AudioClip CustomerLeaveAngry;
	public AudioClip CustomerWrongDrink;
	public AudioClip CustomerRightDrink;
	public AudioClip MinigameStart;
	public AudioClip ResultBad;
	public AudioClip ResultOk;
	public AudioClip ResultGood;
	public AudioClip PopupAppear;
	public AudioClip GenClick_01;

	/// <summary>
	/// Maps SoundType to Sound. Indexing a missing key returns null, which every caller treats as
	/// nothing to play.
	/// </summary>
	private Hashtable soundMap = new Hashtable();
	/// <summary>
	/// Target volume for every music fade-in and for the menu-track restore.
	/// </summary>
	private float musicVolume = 0.5f;

	/// <summary>
	/// Mutes or unmutes every effect source through handleMuteChange, then sets MusicMuted to the
	/// same value. Muting everything therefore also mutes music, while MusicMuted alone can still
	/// be changed on its own.
	/// </summary>
	public bool Muted { 
		get { return muted; } 
		set 
		{ 
			muted = value; 
			handleMuteChange();

			MusicMuted = value;
		}
	}

	/// <summary>
	/// The null checks let this be set before Start creates the music sources; in that case only
	/// the flag changes.
	/// </summary>
	public bool MusicMuted {
		get { return musicMuted; }
		set {
			musicMuted = value;
			if (backgroundMusicSource != null) {
				backgroundMusicSource.mute = musicMuted;
			}
			if (backgroundEndLevelMusicSource != null) {
				backgroundEndLevelMusicSource.mute = musicMuted;
			}	
			if (menuMusicSource != null) {
				menuMusicSource.mute = musicMuted;
			}
		}
	}

	/// <summary>
	/// Sets the static manager first, because Sound.Play needs it to add pooled sources and read
	/// Muted. Every effect starts with one source at volume 0.3, a pool limit of 3 and priority 2.
	/// The music sources use priority 1; a lower number is more important in Unity, so music is
	/// favoured over effects when voices run short.
	/// </summary>
	protected void Start () {
		SoundManager_WW.Sound.soundManager = this;

		soundMap [SoundType.SushiPrep] = new Sound (SushiPrep, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.DishAppear] = new Sound (DishAppear, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.DishPickup] = new Sound (DishPickup, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.DishWash] = new Sound (DishWash, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.TimerTick] = new Sound (TimerTick, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.CustomerSit] = new Sound (CustomerSit, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.CustomerEat] = new Sound (CustomerEat, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.CustomerLeave] = new Sound (CustomerLeave, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.CustomerLeaveAngry] = new Sound (CustomerLeaveAngry, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.CustomerRightDrink] = new Sound (CustomerRightDrink, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.CustomerWrongDrink] = new Sound (CustomerWrongDrink, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.MinigameStart] = new Sound (MinigameStart, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.ResultBad] = new Sound (ResultBad, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.ResultOk] = new Sound (ResultOk, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);	
		soundMap [SoundType.ResultGood] = new Sound (ResultGood, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.PopupAppear] = new Sound (PopupAppear, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);
		soundMap [SoundType.GenClick_01] = new Sound (GenClick_01, this.gameObject.AddComponent<AudioSource> (), 0.3f, 3, 2);

		// The music sources are only configured here; StartMenuMusic and StartBackgroundMusic are
		// what start them playing.
		backgroundMusicSource = this.gameObject.AddComponent<AudioSource>();
		backgroundMusicSource.clip = backgroundLevelMusic;
		backgroundMusicSource.loop = true;
		backgroundMusicSource.priority = 1;
		backgroundMusicSource.volume = musicVolume;

		backgroundEndLevelMusicSource = this.gameObject.AddComponent<AudioSource>();
		backgroundEndLevelMusicSource.clip = backgroundEndLevelMusic;
		backgroundEndLevelMusicSource.loop = true;
		backgroundEndLevelMusicSource.priority = 1;
		backgroundEndLevelMusicSource.volume = musicVolume;

		menuMusicSource = this.gameObject.AddComponent<AudioSource>();
		menuMusicSource.clip = backgroundMenuMusic;
		menuMusicSource.loop = true;
		menuMusicSource.priority = 1;
		menuMusicSource.volume = musicVolume;
	}

	/// <summary>
	/// Does not check muted, because muted effect sources still play, just silently. If every
	/// pooled source is busy and the pool is full, Sound.Play returns null and the sound is
	/// dropped.
	/// </summary>
	public void PlaySound(SoundType type) {
		if (playEffects) {
			if (soundMap == null) {
				return;
			}

			Sound sound = soundMap [type] as Sound;
			if (sound != null) {
				sound.Play ();
			}
		}
	}


	/// <summary>
	/// Stops any source it is given, such as one returned by PlayLoop, but leaves that Sound's loop
	/// count unchanged. A later PlayLoop restarts the loop because the source is no longer playing.
	/// </summary>
	public void StopSound(AudioSource source) {
		if (source != null) {
			source.Stop ();
		}
	}
		

	/// <summary>
	/// A soft stop only drops one loop reference, so the loop keeps playing while other callers
	/// still hold it. hardStop resets every source of that type whatever the count. Neither path
	/// checks playEffects, so loops can still be released after effects are turned off.
	/// </summary>
	public void StopLoop(SoundType type, bool hardStop = false) {
		Sound sound = soundMap [type] as Sound;
		if (sound != null) {
			if (hardStop) {
				sound.Reset ();
			} else {
				sound.StopLoop (); 
			}
		}
	}
		

	/// <summary>
	/// Covers only the effect Sounds; the music sources are handled by MusicMuted.
	/// </summary>
	void handleMuteChange() {
		//loop through script, ask children to update their mute settings.
		foreach (DictionaryEntry entry in soundMap) {
			Sound sound = entry.Value as Sound;
			if (sound != null) {
				sound.handleMuteUpdate (muted);
			}
		}
	}

	/// <summary>
	/// Unlike PlaySound, this returns null while muted, so no loop reference is counted. Every loop
	/// of one type shares the same returned source, so stopping that source directly ends the loop
	/// for all holders.
	/// </summary>
	public AudioSource PlayLoop(SoundType type) {
		
		if (playEffects) {
			if (muted || soundMap == null) {
				return null;
			}

			Sound sound = soundMap [type] as Sound;
			if (sound != null) {
				return sound.PlayLoop ();
			}
		}
		return null;
	}


	/// <summary>
	/// Stops all effect sources and clears their loop flags and counts. With resetBGMusic true, the
	/// level and end-level tracks fade out and stop, and the menu track stops at once; with false,
	/// music is left as it is.
	/// </summary>
	public void Reset(bool resetBGMusic = true) {
		if (soundMap != null) {
			//loop through script, ask children to reset timers
			foreach (DictionaryEntry entry in soundMap) {
				Sound sound = entry.Value as Sound;
				if (sound != null) {
					sound.Reset ();
				}
			}
		}

		if (resetBGMusic) {
			//reset background music
			StopBackgroundMusic ();
			StopMenuMusic ();
		}
	}

	public void StartMenuMusic() {
		// Fades still running are stopped first, and the menu track gets back the volume that a
		// fade-out took.
		StopAllCoroutines ();
		StopBackgroundMusic ();
		menuMusicSource.volume = musicVolume;

		// The isPlaying check keeps an already playing menu track from restarting at its
		// beginning.
		if (playBackgroundMusic && !menuMusicSource.isPlaying) {
			menuMusicSource.Play ();
		}
	}

	public void StartBackgroundMusic() {
		// Fades run in parallel coroutines; fading out with stop ends playback once volume reaches
		// 0. Earlier fades are stopped first, so one still running cannot stop this music.
		StopAllCoroutines ();
		StartCoroutine (fadeOut(menuMusicSource, 0f, true));
		StartCoroutine (fadeOut(backgroundEndLevelMusicSource, 0f, true));
		// With startSound true, fadeIn restarts the level track from its beginning at volume 0.
		StartCoroutine (fadeIn (backgroundMusicSource, musicVolume, true));
	}

	/// <summary>
	/// Unlike StartBackgroundMusic, this does not stop running fades, and it leaves the menu track
	/// untouched.
	/// </summary>
	public void StartBackgroundEndLevelMusic() {
		StartCoroutine (fadeOut(backgroundMusicSource, 0f, true));
		StartCoroutine (fadeIn(backgroundEndLevelMusicSource, musicVolume, true));
	}

	/// <summary>
	/// At the 0.5-per-second fade rate, a track at musicVolume 0.5 reaches silence in about one
	/// second and is then stopped. Menu music is not affected.
	/// </summary>
	public void StopBackgroundMusic()
	{
		StartCoroutine (fadeOut (backgroundMusicSource, 0f, true));
		StartCoroutine (fadeOut (backgroundEndLevelMusicSource, 0f, true));
	}

	/// <summary>
	/// Raises volume by 0.5 per real second. It uses unscaledDeltaTime, so the fade also runs while
	/// Time.timeScale is 0. For example, going from 0 to 0.5 takes about one second, or about 60
	/// frames at 60 fps. The final assignment trims any overshoot to the exact target. Without
	/// startSound the fade continues from the current volume; if that is already at or above the
	/// target, the loop is skipped and the volume is set to the target at once.
	/// </summary>
	public IEnumerator fadeIn(AudioSource source, float targetVolume, bool startSound=false) {
		float t=0f;

		if (startSound) {
			source.volume = t;
			source.Play ();
		} else {
			t = source.volume;
		}

		while (t < targetVolume) {
			t += 0.5f * Time.unscaledDeltaTime;
			source.volume = t;
			yield return null;
		}
		source.volume = targetVolume;
		yield break;

}

	/// <summary>
	/// This is the reverse of fadeIn, at the same rate. If the volume already equals the target,
	/// yield return true only waits one frame and the coroutine goes on: the loop is skipped, the
	/// volume is set, and the source is still stopped when stopSound is true.
	/// </summary>
	public IEnumerator fadeOut(AudioSource source, float targetVolume, bool stopSound=false) {
		if (source.volume == targetVolume) {
			yield return true;
		}

		float t = source.volume;
			while (t > targetVolume) {
				t -= 0.5f * Time.unscaledDeltaTime;
				source.volume = t;
				yield return null;
			}
		source.volume = targetVolume;	

		if (stopSound) {
			source.Stop ();
		}
}
	/// <summary>
	/// Stops at once, with no fade.
	/// </summary>
	public void StopMenuMusic()
	{
		menuMusicSource.Stop();
	}

	/// <summary>
	/// One Sound exists per effect type. Its pool of AudioSources lives on the manager's
	/// GameObject, and sources[0] also serves as the loop source for that type.
	/// </summary>
	private class Sound
	{
		/// <summary>
		/// Static, so it is shared by all Sound instances; Start sets it before any Sound is
		/// created.
		/// </summary>
		public static SoundManager_WW soundManager;

		private AudioClip clip;
		private List<AudioSource> sources;
		private int priority = 2;
		private int maxSources = 3;
		/// <summary>
		/// The number of PlayLoop calls not yet matched by StopLoop.
		/// </summary>
		private int loopRefs = 0;
		private float volume = 0.3f;

		/// <summary>
		/// The passed-in source becomes sources[0]. playOnAwake is turned off so it only plays when
		/// asked.
		/// </summary>
		public Sound(AudioClip _clip, AudioSource _source, float _volume = 0.3f, int _maxSources = 3, int _priority = 2) {
			clip = _clip;
			priority = _priority;
			maxSources = _maxSources;
			volume = _volume;

			sources = new List<AudioSource>();
			sources.Add(_source);

			sources[0].playOnAwake = false;
			sources[0].clip = clip;
			sources[0].priority = priority;
			sources[0].volume = volume;
		}

		//Handles all the tasks when mute setting is changed
		public void handleMuteUpdate( bool _muted ) {
			for (int i = 0; i < sources.Count; i++) {
				sources [i].mute = _muted;
			}			
		} 


		/// <summary>
		/// Takes the first idle source in list order. While a loop holds sources[0], one-shots fall
		/// through to the other sources. For example, with a limit of 3, three overlapping calls
		/// use three sources, and a fourth returns null until one finishes. A new source copies the
		/// manager's current Muted value so it matches the existing ones.
		/// </summary>
		public AudioSource Play() {
			//loop through sources, return source if unused
			for (int i = 0; i < sources.Count; i++) {
				if (!sources [i].isPlaying) {
					sources [i].Play ();
					return sources [i];
				}
			}

			//none are open, add a source if can
			if ( maxSources <= sources.Count ) {
				return null;
			} else {
				AudioSource newSource = soundManager.gameObject.AddComponent<AudioSource>();

				newSource.playOnAwake = false;
				newSource.clip = clip;
				newSource.priority = priority;
				newSource.volume = volume;
				newSource.mute = soundManager.Muted;

				newSource.Play();

				sources.Add( newSource );
				return newSource;
			}		
		}

		/// <summary>
		/// All loops of a type share sources[0]. If that source is in the middle of a one-shot when
		/// the first loop is requested, the one-shot is restarted as a loop.
		/// </summary>
		public AudioSource PlayLoop() {
			loopRefs++;

			// Only the first reference starts the loop, unless it is not playing.
			if (loopRefs == 1 || !sources [0].isPlaying) {
				sources [0].loop = true;
				sources [0].Play ();
			}

			return sources [0];
		}

		/// <summary>
		/// The count is clamped at zero, so an extra StopLoop cannot drive it negative, and a later
		/// PlayLoop is still treated as the first.
		/// </summary>
		public void StopLoop() {
			loopRefs--;

			if (loopRefs <= 0) {
				sources [0].Stop();
				// Play reuses this source for one-shots, so it must not loop any more.
				sources [0].loop = false;
				loopRefs = 0;
			}
		}

		/// <summary>
		/// Stops every pooled source and clears the loop count. The pool keeps its size.
		/// </summary>
		public void Reset() {
			for (int i = 0; i < sources.Count; i++) {
				sources [i].Stop ();
				sources [i].loop = false;
			}

			loopRefs = 0;
		}
	}
}
