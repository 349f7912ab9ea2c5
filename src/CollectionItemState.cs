// Stored in PlayerPrefs as an int: 0 is a card never touched.
public enum CollectionItemState
{
    Close = 0,
    Progress = 1,
    Success = 2,
    Open = 3
}
