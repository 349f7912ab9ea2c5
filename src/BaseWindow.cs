/*
 * Raises a window's canvas above every other canvas when it is enabled or shown, and destroys the
 * whole object on close. Subclasses can override each step.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class BaseWindow : MonoBehaviour
{    
    protected virtual void OnEnable()
    {
        SetToFront();
    }

	private void SetToFront()
    {
        this.transform.SetAsLastSibling();
        var otherWindows = FindObjectsOfType<Canvas>();

        if(otherWindows.Length > 0)
        {
            // The sort is ascending by sortingOrder, so the last entry is the highest. This canvas
            // is in the list too, so each call lifts it one step above the current top.
            System.Array.Sort(otherWindows, (x, y) => { return x.sortingOrder > y.sortingOrder ? 1 : ( (x.sortingOrder < y.sortingOrder) ? -1 : 0 ); } );
            
            GetComponent<Canvas>().sortingOrder = otherWindows[otherWindows.Length - 1].sortingOrder + 1;
        }
    }

    protected virtual void Show()
    {
        SetToFront();
    }


    protected virtual void Close()
    {
        Destroy(this.gameObject);

    }



}
