/*
 * Same level-button logic as Level, but backed by LevelsManager with zero-based IDs shown to the
 * player as ID+1. It reacts to pointer release instead of the Button click event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class LevelButton : MonoBehaviour, IPointerUpHandler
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
        levelLabel = GetComponentInChildren<Text>();
        GetLevelInfo();
    }

    private void GetLevelInfo()
    {

        // Index 0 is always unlocked.
        if (levelID > 0)
            unlocked = LevelsManager.GetStatus(levelID);
        else
            unlocked = true;
        // ID 0 is displayed as 1.
        levelLabel.text = (levelID + 1).ToString();
        levelLabel.enabled = unlocked;

        if (useStars && unlocked)
        {
            int progress = LevelsManager.GetProgress(levelID);
            for (int i = 0; i < 3; i++)
            {
                stars[i].sprite = i < progress ? fill : empty;
            }
        }
        else
        {
            foreach (var s in stars)
                s.enabled = false;
        }
        GetComponent<Image>().sprite = unlocked ? unlockImage : lockImage;
    }


    /// <summary>
    /// Unity sends pointer-up to the object where the press began, so this runs even if the release
    /// happens elsewhere.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (unlocked)
        {
            MainMenu.Instance.LoadLevel(levelID);
        }
    }
}
