/*
 * Tracks quest items by id, each with a sprite, a count and an instantiated goEmpty tile that
 * displays them. AddItem creates the tile. RemoveItem, ChangeCount and GetCountFromItem each act
 * on the first entry with the id and log an error when there is none.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryQuestItems : MonoBehaviour
{
    public GameObject goEmpty;

    public class ItemData
    {
        public int id;
        public Sprite item;
        public int count;
        public GameObject goItem;
        public ItemData(Sprite item, int count, GameObject goItem)
        {
            this.item = item;
            this.count = count;
            this.goItem = goItem;
        }
    }

    public List<ItemData> listItems = new List<ItemData>();

    /// <summary>
    /// Ids are not checked for duplicates; a repeated id adds another entry, which lookups never
    /// reach because they stop at the first match.
    /// </summary>
    public void AddItem(int id, Sprite item, int count)
    {
        var go = GameObject.Instantiate(goEmpty, transform);
        go.GetComponentInChildren<Text>().text = count.ToString();
        go.GetComponent<Image>().sprite = item;
        listItems.Add(new ItemData(item, count, go.gameObject) { id = id });
    }

    public void RemoveItem(int id)
    {
        int itemIndex = -1;

        for (int i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].id == id)
            {
                itemIndex = i;
                break;
            }
        }

        if (itemIndex >= 0)
        {
            Destroy(listItems[itemIndex].goItem);
            listItems.RemoveAt(itemIndex);
        }
        else
        {
            Debug.LogError("Not Finding item id: " + id);
        }
    }

    public void ChangeCount(int id, int newCount)
    {
        int itemIndex = -1;

        for (int i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].id == id)
            {
                itemIndex = i;
                break;
            }
        }

        if (itemIndex >= 0)
        {
            listItems[itemIndex].count = newCount;
            listItems[itemIndex].goItem.GetComponentInChildren<Text>().text = newCount.ToString();
        }
        else
        {
            Debug.LogError("Not Finding item id: " + id);
        }
    }

    /// <summary>
    /// Returns 0 for an unknown id, the same result as for an item whose count is 0.
    /// </summary>
    public int GetCountFromItem(int id)
    {
        int itemIndex = -1;

        for (int i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].id == id)
            {
                itemIndex = i;
                break;
            }
        }

        if (itemIndex >= 0)
        {
            return listItems[itemIndex].count;
        }
        else
        {
            Debug.LogError("Not Finding item id: " + id);
        }
        return 0;
    }
}
