using UnityEngine;

// Shop settings asset loaded from Resources named "Shop"; useShop shows the shop buttons.
public class Shop : ScriptableObject
{
    const string ShopAssetName = "Shop";

    public bool useShop = true;

    private static Shop instance;
    public static Shop Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<Shop>(ShopAssetName);
                if (instance == null)
                    instance = CreateInstance<Shop>();
            }
            return instance;
        }
    }
}
