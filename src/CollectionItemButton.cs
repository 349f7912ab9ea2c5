/*
 * Draws one card in the collection grid. Setup binds an item, recomputes its state and shows the
 * sprite, progress bar and label for that state. Clicking the card shows a hint for the current
 * state. A completed card opens only when the previous card in the list is already open.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionItemButton : MonoBehaviour
{
    public Image card;
    public Image cross;
    public Slider slider;
    public Button openItem;
    CollectionItem item;

    public void Setup(CollectionItem item)
    {
        this.item = item;
        card.sprite = item.openSprite;
        slider.value = 0;
        this.gameObject.SetActive(true);
        item.CalculateState();
        ChangeState();
    }

    private void ChangeState()
    {
        Text valueText = slider.GetComponentInChildren<Text>(true);
        // Float division gives the bar's fill fraction: 3 of 5 fragments is 0.6.
        slider.value = (float)item.CurrentCount / item.countFragments;
        switch (item.CurrentItemState)
        {
            case CollectionItemState.Close:
                valueText.text = string.Format("{0}/{1}", item.CurrentCount, item.countFragments);
                slider.gameObject.SetActive(false);
                // Close and Progress both show the shared closed sprite and keep the open control
                // disabled; only Progress shows the bar.
                card.sprite = Collection.Instance.CloseSpite;
                openItem.enabled = false;
                break;

            case CollectionItemState.Progress:
                slider.gameObject.SetActive(true);
                valueText.text = string.Format("{0}/{1}", item.CurrentCount, item.countFragments);
                card.sprite = Collection.Instance.CloseSpite;
                openItem.enabled = false;
                break;

            case CollectionItemState.Success:
                card.sprite = Collection.Instance.CloseSpite;
                slider.gameObject.SetActive(true);
                // A completed card keeps the closed sprite but labels the bar with the localized
                // "open" text and enables opening.
                valueText.text = XLocalization.Get("open");
                // The cross is only ever disabled here and in Open, never re-enabled. This relies
                // on each Setup call running on a fresh button.
                cross.enabled = false;
                openItem.enabled = true;
                break;

            case CollectionItemState.Open:
                card.sprite = item.openSprite;
                slider.gameObject.SetActive(false);
                cross.enabled = false;
                break;
        }
    }

    public void OpenCard()
    {
        // Writes Open to PlayerPrefs, so the card stays open across sessions, and CalculateState
        // will no longer change it.
        item.CurrentItemState = CollectionItemState.Open;
        ChangeState();
    }

    public void ClickCard()
    {
        switch (item.CurrentItemState)
        {
            case CollectionItemState.Close:
                AlertWindow.Show(XLocalization.Get("search_all_fragments"));
                break;
            case CollectionItemState.Progress:
                AlertWindow.Show(
                    string.Format("{0} {1}",
                        XLocalization.Get("left_to_find"),
                        item.countFragments - item.CurrentCount
                    )
                );
                break;
            case CollectionItemState.Success:
                // Cards must be opened in list order; see isAccessOpen.
                if (CollectionUI.Instance.isAccessOpen(item.id)) {
                    OpenCard();
                } else {
                    AlertWindow.Show(XLocalization.Get("open_all_previous_card"));
                }

                break;
            case CollectionItemState.Open:
                break;
        }
    }

    public void ShowShop()
    {
        ShopUI.Show();
    }
}
