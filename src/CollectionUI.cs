/*
 * Shows the collection panel as a single shared instance. The static Show and Close first adopt a
 * CollectionUI found in the scene, or otherwise instantiate the Resources prefab. Switching to
 * MAIN rebuilds one button per collection item. Showing pauses the game through AppInfo and
 * closing unpauses it. Escape closes the panel only while its canvas is the top window in
 * UIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CollectionUI : MonoBehaviour
{
    public enum CollectionUIState
    {
        NOVIS,
        MAIN
    }

    private const string PREFAB_NAME = "CollectionUI";
    /// <summary>
    /// Set only by Init, not by Awake, so Instance stays null until ShowStatic or CloseStatic has
    /// run.
    /// </summary>
    private static CollectionUI instance;

    #region Fields
    public CollectionItemButton collectionItemButtonPrefab;
    public RectTransform mainWindow;
    public RectTransform itemsContainer;
    public AudioClip success, error;
    public Text currentGold;
    public CollectionUIState state;
    Canvas canvas;
    #endregion

    public static CollectionUI Instance
    {
        get
        {
            return instance;
        }
    }
    public static void ShowStatic()
    {
        if (Instance == null)
        {
            Init();
        }
        Instance.Show();
    }

    public static void CloseStatic()
    {
        if(Instance == null)
        {
            Init();
        }
        Instance.Close();
    }

    private static void Init()
    {
        CollectionUI found = FindObjectOfType<CollectionUI>();
        if (found != null)
        {
            instance = found;
        } else
        {
            CollectionUI prefab = Resources.Load<CollectionUI>(PREFAB_NAME);
            instance = Instantiate(prefab);
        }
    }

    #region Unity lifecycle
    void Awake()
    {
        // Expects a Canvas on the same object; UIManager uses it for front ordering, removal and
        // top-window checks.
        canvas = GetComponent<Canvas>();
    }

    void Start()
    {
    }    

    // Update is called once per frame
    void Update()
    {
        if (UIManager.isTopWindow(canvas))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
            }
        }
    }
    #endregion

    #region Methods

    public void Show()
    {
        UIManager.SetToFront(canvas);
        ChangeState(CollectionUIState.MAIN);
        // Show pauses the game, and Close ends the pause.
        AppInfo.Instance.Pause = true;
    }

    public void Close()
    {
        UIManager.Remove(canvas);
        ChangeState(CollectionUIState.NOVIS);
        AppInfo.Instance.Pause = false;
    }

    void UpdateCollectionUI()
    {
        CollectionItemButton[] objects = itemsContainer.GetComponentsInChildren<CollectionItemButton>();
        if(objects.Length > 0)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                // Destroy takes effect at the end of the frame, so the old buttons still sit
                // beside the new ones until then.
                Destroy(objects[i].gameObject);
            }
        }
        if (Collection.Instance.items.Count > 0)
        {
            for (int i = 0; i < Collection.Instance.items.Count; i++)
            {
                CollectionItem item = Collection.Instance.items[i];
                CollectionItemButton button = Instantiate(collectionItemButtonPrefab);
                // SetParent keeps the world transform by default, which can leave an odd scale, so
                // the next line resets it.
                button.transform.SetParent(itemsContainer);
                button.transform.localScale = Vector3.one;
                button.Setup(item);
            }
        }
    }

    /// <summary>
    /// The first card is always accessible; any other card needs the card before it to be Open.
    /// With ids A, B, C, card C opens only after B is Open.
    /// </summary>
    public bool isAccessOpen(string id) {
        int index = GetIndexItem(id);
        if (index == 0) {
            return true;
        } else {
            if (Collection.Instance.items[index-1].CurrentItemState == CollectionItemState.Open) {
                return true;
            }
            return false;
        }
    }

    private int GetIndexItem(string id) {
        for (int i = 0; i < Collection.Instance.items.Count; i++) {
            if (Collection.Instance.items[i].id == id) {
                return i;
            }
        }
        // An id that is not found also yields 0, so isAccessOpen treats it as the first card and
        // allows access.
        return 0;
    }
    
    private void ChangeState(CollectionUIState state)
    {
        this.state = state;
        // The main window is active only in MAIN; NOVIS just hides it.
        mainWindow.gameObject.SetActive(state == CollectionUIState.MAIN);

        switch (state)
        {
            case CollectionUIState.NOVIS:
                break;
            case CollectionUIState.MAIN:
                UpdateCollectionUI();
                break;
        }
    }
    #endregion
}
