/*
 * Describes one collectible card. Its fragment count and state live in PlayerPrefs under keys
 * built from its id, so progress survives restarts and items sharing an id share progress. Adding
 * fragments or buying recomputes the state, and the state never leaves Open once set.
 */
using System;
using UnityEngine;

[Serializable]
public class CollectionItem
{
    #region Fields
    public string id;
    public string name;
    public string description;
    public int countFragments;
    public Sprite openSprite;
    public bool onlyBuy;
    int currentProgress;
    bool inapp;
    int DependedID;
    #endregion

    #region Properties
    public int CurrentCount
    {
        get { return PlayerPrefs.GetInt("CollectionItemCount_" + id, 0); }
        private set { PlayerPrefs.SetInt("CollectionItemCount_" + id, value); }
    }

    public CollectionItemState CurrentItemState
    {
        get { return (CollectionItemState)PlayerPrefs.GetInt("CollectionItemState_" + id, 0); }
        set { PlayerPrefs.SetInt("CollectionItemState_" + id, (int)value); }
    }
    #endregion

    #region Methods
    public void AddProgress(int countFragments = 1)
    {
        // Only positive amounts are clamped, to 0..countFragments. With countFragments 5 and count
        // 4, adding 3 gives 7, which is clamped to 5. A negative amount is stored unclamped and
        // can take the count below zero.
        CurrentCount += countFragments;

        if (countFragments > 0)
        {
            CurrentCount = Mathf.Clamp(CurrentCount, 0, this.countFragments);
        }

        CalculateState();
    }
    

    public void BuyItem()
    {
        CurrentCount = countFragments;
        CalculateState();
    }

    public bool HasMaxCount
    {
        get {
            // True only when countFragments is positive and the count has reached it.
            return (this.countFragments <= 0 || this.CurrentCount < this.countFragments) ? false : true;
        }
    }

    public void CalculateState()
    {
        if(CurrentItemState == CollectionItemState.Open)
        {
            return;
        }

        // With countFragments 0, a count of 0 already meets it, so the card becomes Success at
        // once.
        if(CurrentCount >= countFragments)
        {
            CurrentItemState = CollectionItemState.Success;            
        } else {
            if(CurrentCount == 0)
            {
                CurrentItemState = CollectionItemState.Close;                
            } else
            {
                CurrentItemState = CollectionItemState.Progress;                
            }
        }
    }
    #endregion
}
