/*
 * When enabled, fills the end-of-level panel from GameMenu. It shows localized win or lose text,
 * the gold and XP amounts, and the next-level button.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalInfo : MonoBehaviour
{
    public string winMessage = "You won!";
    public string lostMessage = "You lose!";
    public GameObject nextLevelButton;
    public Text finalLabel;
    public Text goldLabel;
    public Text xpLabel;

    private void OnEnable()
    {
        bool won = GameMenu.Instance.Won;

        // The button appears only after a win, when levels exist and this is not the last level.
        nextLevelButton.SetActive(GameMenu.Instance.IsLastLevel || !LevelsManager.HasLevels ? false : won);

        finalLabel.text = (!won ? XLocalization.Get(lostMessage) : XLocalization.Get(winMessage));
        goldLabel.text = GameMenu.Instance.Gold.ToString();
        xpLabel.text = GameMenu.Instance.XP.ToString();

        // The gold and XP rows (each label's parent) are hidden when their amount is zero or less
        // and shown otherwise.
        if (GameMenu.Instance.Gold <= 0)
        {
            goldLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            goldLabel.transform.parent.gameObject.SetActive(true);
        }

        if (GameMenu.Instance.XP <= 0)
        {
            xpLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            xpLabel.transform.parent.gameObject.SetActive(true);
        }
    }
}
