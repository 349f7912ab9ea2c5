/*
 * Builds the level-select grid from LevelsManager settings when no custom grid is used. It clones
 * LevelButton with zero-based IDs 0 to LevelsCount-1 and object names level1 to levelN.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelsUI : MonoBehaviour
{
    public bool customLevelsGrid = false;

    public LevelButton buttonPrefab;

    public GameObject container;



    void Awake()
    {
    }

    void Start()
    {
        if (!customLevelsGrid)
        {
            SetupGrid();
        }
    }

    void SetupGrid()
    {
        // Set on the prefab before cloning so every clone inherits the star setting.
        buttonPrefab.useStars = LevelsManager.UseStars;
        for (int i = 0; i < LevelsManager.LevelsCount; i++)
        {
            LevelButton clone = Instantiate<LevelButton>(buttonPrefab);
            clone.transform.SetParent(container.transform, false);
            clone.transform.localScale = new Vector3(1,1,1);
            clone.name = "level"+(i+1);
            clone.levelID = i;
        }
    }


}
