/*
 * Connects sound and music sliders and on/off icons to the volumes saved in AppInfo and to the
 * static MSound and MMusic volumes. Start copies the saved volumes into both statics and sets the
 * sliders and icons. The toggle methods switch a volume between 0 and 1, and the slider handlers
 * copy the slider value and raise a float event. Each path updates AppInfo, the static volume and
 * the icons together.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class SoundSettings : MonoBehaviour
{
	public Slider musicVolume;
	public Slider soundVolume;
	public GameObject soundOn;
	public GameObject soundOff;
	public GameObject musicOn;
	public GameObject musicOff;

	static SoundSettings _soundSettings;

	// Start is called before the first frame update
	void Start()
	{
		Init();
	}

	void Init()
	{
		MSound.volume = AppInfo.Instance.SoundVolume;
		MMusic.volume = AppInfo.Instance.MusicVolume;

		soundVolume.value = MSound.volume;
		musicVolume.value = MMusic.volume;

		// For a volume of zero or above, exactly one icon of each pair is shown.
		soundOn.SetActive(MSound.volume > 0.0f);
		soundOff.SetActive(MSound.volume == 0.0f);

		musicOn.SetActive(MMusic.volume > 0.0f);
		musicOff.SetActive(MMusic.volume == 0.0f);
	}

	public void Sound()
	{
		// Any nonzero volume, such as 0.3, toggles to 0, and only 0 toggles back to full volume 1.
		float newVol = MSound.volume == 0.0f ? 1.0f : 0.0f;

		AppInfo.Instance.SoundVolume = newVol;

		MSound.volume = newVol;

		soundVolume.value = MSound.volume;

		soundOn.SetActive(MSound.volume > 0.0f);
		soundOff.SetActive(MSound.volume == 0.0f);
	}

	public void Music()
	{
		float newVol = MMusic.volume == 0.0f ? 1.0f : 0.0f;

		AppInfo.Instance.MusicVolume = newVol;

		MMusic.volume = newVol;

		musicVolume.value = MMusic.volume;

		musicOn.SetActive(MMusic.volume > 0.0f);
		musicOff.SetActive(MMusic.volume == 0.0f);
	}

	public void MusicSlider_OnUpdate()
	{
		float vol = musicVolume.value;

		AppInfo.Instance.MusicVolume = vol;

		MMusic.volume = vol;

		musicOn.SetActive(MMusic.volume > 0.0f);
		musicOff.SetActive(MMusic.volume == 0.0f);

		// The volume event fires only from the slider handlers, not from the Sound and Music
		// toggles.
		onChangeMusicVolume.Invoke(MMusic.volume);
	}

	public void SoundSlider_OnUpdate()
	{
		float vol = soundVolume.value;

		AppInfo.Instance.SoundVolume = vol;

		MSound.volume = vol;

		soundOn.SetActive(MSound.volume > 0.0f);
		soundOff.SetActive(MSound.volume == 0.0f);

		onChangeSoundVolume.Invoke(MSound.volume);
	}

	[Serializable]
	public class EventChangeSound : UnityEngine.Events.UnityEvent<float>
	{
	}

	public EventChangeSound onChangeSoundVolume;
	public EventChangeSound onChangeMusicVolume;

	/// <summary>
	/// Returns the cached instance, or searches the scene for one. Unity's bool test on a destroyed
	/// object is false, so a destroyed cache triggers a new search.
	/// </summary>
	public static SoundSettings GetSoundSettings()
	{
		if (_soundSettings)
			return _soundSettings;

		_soundSettings = FindObjectOfType<SoundSettings>();
		return _soundSettings;
	}
}
