using UnityEngine;
using UnityEngine.UI;

public class Stars : MonoBehaviour
{
	public Image[] stars;
	public Sprite empty;
	public Sprite fill;

	// Start is called before the first frame update
	void Start()
	{
		// Star display is turned off entirely when the level set does not use stars.
		if (!LevelsManager.UseStars)
		{
			gameObject.SetActive(false);
			return;
		}

		int progress = GameMenu.Instance.Progress;

		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i].sprite = (i>=progress) ? empty : fill;
		}

		// Stores the best result clamped to 0..star count, so a progress of 5 with 3 stars is saved
		// as 3.
		LevelsManager.SetProgress(LevelsManager.CurrentLevel, Mathf.Max(LevelsManager.GetProgress(LevelsManager.CurrentLevel), Mathf.Clamp(progress, 0, stars.Length)));
	}
}
