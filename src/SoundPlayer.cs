using UnityEngine;

/// <summary>
/// Plays short clips through one AudioSource, scaling every volume by the global MSound.volume so
/// the sound setting applies everywhere.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
	public static SoundPlayer Instance;
	AudioSource au;

	/// <summary>
	/// Assigned in Awake, with the audio source, so other scripts can play from their own Start; the
	/// last object to wake wins.
	/// </summary>
	void Awake()
	{
		// Init singleton!
		Instance = this;
		au = GetComponent<AudioSource>();
	}

	// Use this for initialization
	void Start() {
		au.playOnAwake = false;
	}

	// Update is called once per frame
	void Update() {
	}

	public void Play(AudioClip clip)
	{
		au.PlayOneShot(clip, MSound.volume);
	}

	/// <summary>
	/// The passed volume is multiplied, not replaced, so 0.5 at a global 0.8 plays at 0.4.
	/// </summary>
	public void Play(AudioClip clip, float volume)
	{
		au.PlayOneShot(clip, volume * MSound.volume);
	}

	public void PlayAtPoint(AudioClip clip, Vector3 point)
	{
		AudioSource.PlayClipAtPoint(clip, point, MSound.volume);
	}

	public void PlayAtPoint(AudioClip clip, float volume, Vector3 point)
	{
		AudioSource.PlayClipAtPoint(clip, point, volume * MSound.volume);
	}
}
