/*
 * When sorting is on, reorders this object's UI children every timeUpdate seconds by the number in
 * their Text labels, largest first.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryView : MonoBehaviour
{
    public bool sorting;
    private float timeSorting = 0;
    public float timeUpdate = 0.1f;

    private struct data
    {
        public int intValue;
        public Transform transform;
    }

    private List<data> listData = new List<data>();

    private void Update()
    {
        if (sorting)
        {
            timeSorting += Time.deltaTime;

            if (timeSorting >= timeUpdate)
            {
                timeSorting = 0;

                listData.Clear();

                // Every Text found must hold an integer, since int.Parse throws otherwise; the
                // Text's parent is the object that gets moved.
                var findObjects = GetComponentsInChildren<UnityEngine.UI.Text>();

                foreach (var findObject in findObjects)
                {
                    data newData;
                    newData.intValue = int.Parse(findObject.text);
                    newData.transform = findObject.transform.parent;
                    listData.Add(newData);
                }

                // Descending bubble sort that swaps only on strictly smaller values, so ties keep
                // their order; 2, 5, 3 becomes 5, 3, 2.
                for (int i = 0; i < listData.Count; i++)
                {
                    for (int j = 0; j < listData.Count - i - 1; j++)
                    {
                        if (listData[j].intValue < listData[j + 1].intValue)
                        {
                            var temp = listData[j];
                            listData[j] = listData[j + 1];
                            listData[j + 1] = temp;
                        }
                    }
                }

                for (int i = 0; i < listData.Count; i++)
                {
                    listData[i].transform.SetSiblingIndex(i);
                }
            }
        }
    }
}
