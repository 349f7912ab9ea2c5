/*
 * Holds the card collection as a ScriptableObject loaded once from Resources, or created empty
 * when no asset is found. Static wrappers forward to that shared instance. Fragments go to a named
 * card or to the next unfinished card in list order, and OnAddFragment reports the card that
 * changed. Buying completes a card only if it is flagged onlyBuy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Collection : ScriptableObject
{
    private const string CollectionPath = "Resources";
    private const string CollectionAssetName = "Collection";
    private const string CollectionAssetExtension = ".asset";

    /// <summary>
    /// Cached after the first access, so Resources.Load runs only until it has succeeded or an
    /// empty instance has been made.
    /// </summary>
    private static Collection instance;
    public List<CollectionItem> items = new List<CollectionItem>();
    public Sprite CloseSpite;

    public static Collection Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<Collection>(CollectionAssetName);

                if (instance == null)
                {
                    // This fallback has an empty item list, so the lookups find nothing and the
                    // "next" queries return null.
                    instance = ScriptableObject.CreateInstance<Collection>();
                }
            }

            return instance;
        }
    }

    public static event Action<CollectionItem> OnAddFragment;

    public static void AddFragmentNextCardStatic(int countFragment = 1)
    {
        if (Instance != null)
        {
            Instance.AddFragmentNextCard(countFragment);
        }
    }

    public static void AddFragmentStatic(string id, int countFragment = 1)
    {
        if (Instance != null)
        {
            Instance.AddFragment(id, countFragment);
        }
    }

    public static CollectionItem GetItemByIDStatic(string id)
    {
        if (Instance != null)
        {
            return Instance.GetItemByID(id);
        }

        return null;
    }

    public static CollectionItem GetNextItemNoSuccessStatic()
    {
        if (Instance != null)
        {
            return Instance.GetNextItemNoSuccess();
        }

        return null;
    }

    public static CollectionItem GetNextOnlyBuyItemNoSuccessStatic()
    {
        if (Instance != null)
        {
            return Instance.GetNextOnlyBuyItemNoSuccess();
        }

        return null;
    }

    public static void BuyItemStatic(string id)
    {
        if (Instance != null)
        {
            Instance.BuyItem(id);
        }
    }

    /// <summary>
    /// Gives fragments to the first card not yet Success or Open. If every card is finished, the
    /// fragments go nowhere.
    /// </summary>
    public void AddFragmentNextCard(int countFragment = 1)
    {
        CollectionItem item = GetNextItemNoSuccess();
        if (item == null)
        {
            return;
        }
        item.AddProgress(countFragment);
        if (OnAddFragment != null)
        {
            OnAddFragment(item);
        }
    }

    public void AddFragment(string id, int countFragment = 1)
    {
        GetItemByID(id).AddProgress(countFragment);
        if (OnAddFragment != null)
        {
            // The card is looked up a second time for the event; with duplicate ids, List.Find
            // returns the first match both times.
            OnAddFragment(GetItemByID(id));
        }
    }

    public CollectionItem GetItemByID(string id)
    {
        // List.Find returns the first item with a matching id, so a later duplicate id is never
        // reached here.
        CollectionItem collectionItem = items.Find(x => x.id == id);
        if (collectionItem == null)
        {
            Debug.LogWarningFormat("[Collection] Collection item with the given id : [{0}] not found", id);
        }
        return collectionItem;
    }

    public CollectionItem GetNextItemNoSuccess()
    {
        foreach (CollectionItem item in items) {
            // Walks the list in order and returns the first card still in Close or Progress. With
            // cards [Open, Success, Progress, Close] it returns the third.
            if (item.CurrentItemState != CollectionItemState.Success && item.CurrentItemState != CollectionItemState.Open)
            {
                return item;
            }
        }

        return null;
    }

    public CollectionItem GetNextOnlyBuyItemNoSuccess()
    {
        foreach (CollectionItem item in items)
        {
            // The same scan, but it also skips cards whose onlyBuy flag is false.
            if (item.CurrentItemState != CollectionItemState.Success && item.CurrentItemState != CollectionItemState.Open && item.onlyBuy)
            {
                return item;
            }
        }

        return null;
    }

    public void BuyItem(string id)
    {
        CollectionItem collectionItem = items.Find(x => x.id == id);
        if (collectionItem == null)
        {
            Debug.LogWarningFormat("[Collection] Collection item with the given id : [{0}] not found", id);
            return;
        }

        // Cards without onlyBuy are left unchanged, and nothing is logged.
        if (collectionItem.onlyBuy)
        {
            collectionItem.BuyItem();
        }
    }

}
