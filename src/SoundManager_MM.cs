using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// MM's sounds: one clip per SoundType played through a small pool of AudioSources, a looping
/// background track, and an overlay track laid over it from a win until the next level starts.
/// </summary>
public class SoundManager_MM : MonoBehaviour
{
	public enum SoundType
	{
		SmallVictory_01_nl,
		GenClick_01,
		RotateFail,
		Rotate_01,
		MultiTileRotate,
		Match_ALT
	}

	public AudioClip SmallVictory_01_nl;
	public AudioClip GenClick_01;
	public AudioClip RotateFail;
	public AudioClip Rotate_01;
	public AudioClip MultiTileRotate;
	public AudioClip Match_ALT;

	public AudioClip backgroundMusic;
	public AudioClip backgroundOverlayMusic;

	public float effectVolume = 0.3f;
	public float musicVolume = 0.5f;
	public int maxSourcesPerSound = 3;

	private Dictionary<SoundType, List<AudioSource>> pools = new Dictionary<SoundType, List<AudioSource>>();
	private AudioSource backgroundMusicSource;
	private AudioSource backgroundOverlayMusicSource;

	/// <summary>
	/// Reuses an idle source of that sound, else adds one up to maxSourcesPerSound; when all are
	/// busy the sound is dropped.
	/// </summary>
	public void PlaySound(SoundType type)
	{
		AudioClip clip = clipOf(type);
		if (clip == null)
		{
			return;
		}

		List<AudioSource> pool;
		if (!pools.TryGetValue(type, out pool))
		{
			pool = new List<AudioSource>();
			pools[type] = pool;
		}

		foreach (AudioSource source in pool)
		{
			if (!source.isPlaying)
			{
				source.Play();
				return;
			}
		}

		if (pool.Count < maxSourcesPerSound)
		{
			AudioSource source = newSource(clip, false, effectVolume);
			pool.Add(source);
			source.Play();
		}
	}

	public void StartBackgroundMusic()
	{
		if (backgroundMusicSource == null)
		{
			backgroundMusicSource = newSource(backgroundMusic, true, musicVolume);
		}
		if (!backgroundMusicSource.isPlaying)
		{
			backgroundMusicSource.Play();
		}
	}

	public void StartBackgroundOverlayMusic()
	{
		if (backgroundOverlayMusicSource == null)
		{
			backgroundOverlayMusicSource = newSource(backgroundOverlayMusic, true, musicVolume);
		}
		backgroundOverlayMusicSource.Play();
	}

	public void StopBackgroundOverlayMusic()
	{
		if (backgroundOverlayMusicSource != null)
		{
			backgroundOverlayMusicSource.Stop();
		}
	}

	private AudioSource newSource(AudioClip clip, bool loop, float volume)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		return source;
	}

	private AudioClip clipOf(SoundType type)
	{
		switch (type)
		{
			case SoundType.SmallVictory_01_nl:
				return SmallVictory_01_nl;
			case SoundType.GenClick_01:
				return GenClick_01;
			case SoundType.RotateFail:
				return RotateFail;
			case SoundType.Rotate_01:
				return Rotate_01;
			case SoundType.MultiTileRotate:
				return MultiTileRotate;
			case SoundType.Match_ALT:
				return Match_ALT;
		}
		return null;
	}
}
