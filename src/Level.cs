/*
 * Level-select button that reads its unlocked state and star count from LevelsInfo, whose level
 * IDs start at 1. When clicked while unlocked, it asks MainMenu to load its level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class Level : MonoBehaviour
{
    public int levelID;
    public bool unlocked;
    public Sprite unlockImage;
    public Sprite lockImage;

    public bool useStars = true;
    public Image[] stars;
    public Sprite empty;
    public Sprite fill;


    private Text levelLabel;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => OnClick());

        levelLabel = GetComponentInChildren<Text>();
        GetLevelInfo();

    }

    private void GetLevelInfo()
    {

        // Levels with ID 1 or lower are always unlocked; higher IDs use the saved status.
        if (levelID > 1)
            unlocked = LevelsInfo.GetStatus(levelID);
        else
            unlocked = true;

        levelLabel.text = levelID.ToString();

        // Locked levels hide their number.
        levelLabel.enabled = unlocked;

        if (useStars && unlocked)
        {
            int progress = LevelsInfo.GetProgress(levelID);
            // Needs at least three star images. With progress 2, the first two stars are filled
            // and the third is empty.
            for (int i = 0; i < 3; i++)
            {
                stars[i].sprite = i < progress ? fill : empty;
            }
        }
        else
        {
            // Stars are hidden when stars are turned off or the level is locked.
            foreach (var s in stars)
                s.enabled = false;
        }
        GetComponent<Image>().sprite = unlocked ? unlockImage : lockImage;
    }


    private void OnClick()
    {
        if (unlocked)
        {
            MainMenu.Instance.LoadLevel(levelID);
        }
    }

}
