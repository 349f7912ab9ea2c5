/*
 * Keeps level settings in a Resources asset, which is loaded on first use or created empty if
 * absent, and keeps the current level index in a static field. It loads level scenes through
 * LevelLoader. It stores each level's unlock flag and progress in PlayerPrefs under keys made from
 * a fixed prefix plus the level index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelsManager : ScriptableObject
{
	const string LevelsManagerPath = "Resources";
	const string LevelsManagerAssetName = "LevelsManager";
	const string LevelsManagerAssetExtension = ".asset";

	static LevelsManager instance;
	public static LevelsManager Instance {
		get {
			if (instance == null) {
				instance = Resources.Load<LevelsManager>(LevelsManagerAssetName);
				if (instance == null) {
					// If not found, autocreate the asset object.
					instance = CreateInstance<LevelsManager>();
				}
			}
			return instance;
		}
	}

	[SerializeField]
	private bool oneSceneForAllLevels = false;
	[SerializeField]
	private int levelsCount = 0;
	[SerializeField]
	private bool useStars = false;

	public static bool OneSceneForAllLevels {
		get {
			return Instance.oneSceneForAllLevels;
		}
		private set {
			Instance.oneSceneForAllLevels = value;
		}
	}

	public static int LevelsCount {
		get {
			return Instance.levelsCount;
		}
		private set {
			Instance.levelsCount = value;
		}
	}

	public static bool HasLevels {
		get {
			// A count of 1 reports false, so a single-level setup reads the same as one with no
			// levels.
			return Instance.levelsCount>1;
		}
	}

	public static bool UseStars {
		get {
			return Instance.useStars;
		}
		private set {
			Instance.useStars = value;
		}
	}

	private static int currentLevel = 0;
	public static int CurrentLevel {
		get {
			return currentLevel;
		}
		private set {
			currentLevel = value;
		}
	}

	/// <summary>
	/// Scene names are taken to start with the five characters "Level"; for example "Level3" gives
	/// level 2, counted from 0 as in LoadGameLevel. A parse failure or 0 keeps the current level.
	/// </summary>
	public static void LoadLevel(string levelID) {
		if (levelID.IndexOf("Level") > -1) {
			int levelIndex;
			int.TryParse(levelID.Substring(5), out levelIndex);
			if (levelIndex > 0) {
				currentLevel = levelIndex - 1;
			}
		}
		// The scene is loaded whether or not the name held a usable level number.
		LevelLoader.Instance.LoadLevel(levelID, false);
	}

	/// <summary>
	/// levelID counts from 0, so 2 loads "Level3". With one shared scene every level loads
	/// "Level1", and only currentLevel tells the levels apart.
	/// </summary>
	public static void LoadGameLevel(int levelID) {
		string levelName = string.Empty;
		if (!OneSceneForAllLevels) {
			levelName = "Level" + (levelID + 1).ToString();
		} else {
			levelName = "Level1";
		}

		LevelLoader.Instance.LoadLevel(levelName, false);

		currentLevel = levelID;
	}

	public static bool GetStatus(int levelID) {
		string key = "levelStatus" + levelID.ToString();
		// Status is stored as the string "true" or "false". A key that was never written reads as
		// "false", so every level starts locked.
		if (PlayerPrefs.GetString(key, "false") == "true") {
			return true; //unlocked
		} else {
			return false; //locked
		}
	}

	public static int GetProgress(int levelID) {
		string key = "levelProgress" + levelID.ToString();
		// Progress that was never saved reads as 0.
		return PlayerPrefs.GetInt(key, 0);
	}

	public static void SetStatus(int levelID, bool unlocked) {
		string isUnlocked = unlocked ? "true" : "false";
		string key = "levelStatus" + levelID;
		PlayerPrefs.SetString(key, isUnlocked);
		// Save writes the change out right away instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}

	public static void SetProgress(int levelID, int progress) {
		string key = "levelProgress" + levelID.ToString();
		PlayerPrefs.SetInt(key, progress);
		PlayerPrefs.Save();
	}
}
