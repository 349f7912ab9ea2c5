/*
 * Each Show makes a new window from the prefab. Setup brings it to the front and fills it with the
 * next buy-only collection item, or with the "shop_empty" text and no buy button when none
 * remains. Buy asks Billing for the item: on payment it records the purchase and runs Setup again
 * to offer the next one, and otherwise it shows an alert.
 */
using UnityEngine;
using UnityEngine.UI;

// Shop window made from the "ShopUI" prefab: offers the next collection card that can only be
// bought, and buys it through the store's billing.
public class ShopUI : BaseWindow
{
    public Text itemText;
    public Button buyButton, closeButton;

    private CollectionItem item;

    public static void Show()
    {
        var window = Instantiate(Resources.Load<ShopUI>("ShopUI"));
        window.Setup();
    }

    void Awake()
    {
        buyButton.onClick.AddListener(Buy);
        closeButton.onClick.AddListener(Close);
    }

    private void Setup()
    {
        UIManager.SetToFront(GetComponent<Canvas>());
        // May be null, in which case the buy button is hidden so Buy can't be pressed.
        item = Collection.GetNextOnlyBuyItemNoSuccessStatic();
        itemText.text = item != null ? XLocalization.Get(item.name) : XLocalization.Get("shop_empty");
        buyButton.gameObject.SetActive(item != null);
    }

    private void Buy()
    {
        // item is read inside the callback, which runs after Billing answers.
        Billing.Purchase(item.id, paid =>
        {
            if (paid)
            {
                Collection.BuyItemStatic(item.id);
                // Running Setup after recording the purchase moves the text and button on to the
                // next buy-only item, or to the empty state.
                Setup();
            }
            else
            {
                AlertWindow.Show(XLocalization.Get("purchase_failed"));
            }
        });
    }

    protected override void Close()
    {
        UIManager.Remove(GetComponent<Canvas>());
        base.Close();
    }
}
