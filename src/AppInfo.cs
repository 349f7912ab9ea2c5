/*
 * ScriptableObject holding app-wide settings and player preferences, reached through the lazily
 * loaded Instance. Instance loads the asset named AppInfo from Resources; if none exists, it
 * creates an in-memory default that is not stored as an asset. Player name, rating and volumes
 * read and write PlayerPrefs on every access, while Pause also drives Time.timeScale.
 */
using UnityEngine;

public class AppInfo : ScriptableObject
{
	const string AppInfoSettingPath = "Resources";
	const string AppInfoSettingsAssetName = "AppInfo";
	const string AppInfoSettingsAssetExtension = ".asset";

	public string FacebookPublicUrl = "https://www.facebook.com/samplestudio";

    public string AndroidAppUrl = string.Empty;
    public string AndroidAccountUrl = string.Empty;

    public string IOSAppUrl = string.Empty;
	public string IOSAccountUrl = string.Empty;

    public string MacOSAccountUrl = string.Empty;
    public string MacOSAppUrl = string.Empty;

    public AppInfo.LANGUAGE DefaultLanguage;
    
    public bool proVersion = false;

    /// <summary>
    /// Returns the Android account URL; the iOS and macOS fields are not read by this property.
    /// </summary>
    public string AccountUrl
    {
        get
        {
			return AndroidAccountUrl;
        }
    }

    public string AppUrl
    {
        get
        {
			return AndroidAppUrl;
        }
    }
	
	
	// Player Data
    public string PlayerName
    {
        get
        {
            return PlayerPrefs.GetString("AppPlayerName", "New Player");
        }
        set
        {
            PlayerPrefs.SetString("AppPlayerName", value);
        }
    }

    public int Rating
    {
        get
        {
            return PlayerPrefs.GetInt("AppRating", 0);
        }
        set
        {
            PlayerPrefs.SetInt("AppRating", value);
        }
    }

    public float MusicVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("AppMusicVolume", 1f);
        }
        set
        {
            PlayerPrefs.SetFloat("AppMusicVolume", value);
        }
    }

    public float SoundVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("AppSoundVolume", 1f);
        }
        set
        {
            PlayerPrefs.SetFloat("AppSoundVolume", value);
        }
    }

	public string[] sharingKeywords;
	public string[] notifications;
		
    /// <summary>
    /// Held in memory only; the pause state is not persisted.
    /// </summary>
    private bool pause = false;
	/// <summary>
	/// Setting true sets timeScale to 0, which halts Time.deltaTime-driven movement and
	/// WaitForSeconds waits until it is set false.
	/// </summary>
	public bool Pause
	{
		get
		{
			return pause;
		}
		set
		{
			Time.timeScale = value ? 0 : 1;
			pause = value;
		}
	}


    public enum LANGUAGE
    {
        None,
        English,
        Russian,
        Spanish,
        Chinese,
        Japanese
    }

    /// <summary>
    /// Cached after first access, so Resources.Load runs once while the asset exists.
    /// </summary>
    private static AppInfo instance;
    public static AppInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(AppInfoSettingsAssetName) as AppInfo;
                if (instance == null)
                {
                    // If it still couldn't be loaded, then create a new default instance in memory only.
                    instance = CreateInstance<AppInfo>();
                }
            }
            return instance;
        }
    }
}
