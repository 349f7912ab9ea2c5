/*
 * Builds the multiplayer leaderboard panel when the component wakes. LoadKey first lets Users
 * advance the rivals, then reads their ascending list, the player's index among them, and the
 * player's own nick, score and level. Each row is a copy of the LineLeaderBoard prefab; its child
 * Text components named Nick, Levels and Score receive text wrapped in rich-text color tags built
 * from MultiplayerSettings colors. The rows are appended under textTable in the order they are
 * created. A rival at list index k shows place 100 - k above the player and 101 - k below.
 */
using System;
using Multiplayer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills textTable with fixed rows: places 1 to 3, an ellipsis row, two rivals above the player,
/// the player, and two rivals below; a row whose rival is past either end of the list is left out.
/// </summary>
public class MultiplayerLeaderboard : MonoBehaviour
{


    /// <summary>
    /// Parent of every created row; it has to be assigned before Awake runs, because LoadKey uses
    /// it right away.
    /// </summary>
    public GameObject textTable;
    // Use this for initialization
    void Awake()
    {
        LoadKey();
    }

    void Update()
    {
    }



    /// <summary>
    /// Truncates 255 * component to an int and writes it as uppercase hex padded to two digits: 0.5
    /// gives 127, "7F", and 0.02 gives 5, "05".
    /// </summary>
    String componentToHex(Single component)
    {
        var hex = ((Int32)(255 * component)).ToString("X");
        return hex.Length == 1 ? "0" + hex : hex;
    }

    /// <summary>
    /// Gives #RRGGBB for the rich-text color tags; alpha is dropped.
    /// </summary>
    String colorToHash(Color color)
    {
        return "#" +  componentToHex(color.r) +  componentToHex(color.g) +  componentToHex(color.b);
    }

    public void LoadKey()
    {
        // Advances the rivals first, so the list, the position and the scores read below all
        // agree.
        Multiplayer.Users.Instance.ChangeTop();

        // Has to equal the list length built by Users, since indices 99, 98 and 97 are read
        // directly as places 1, 2 and 3.
        var countTopPlayers = 100;

        var currentUsers = Multiplayer.Users.Instance.currentUsers;
        // The neighbour rows are indexed from this value; with -1 the player is drawn at place 101
        // and no row follows.
        int position = Users.Instance.GetCurrentPositionRealPlayer();
        string nick = Users.NickNameRealUser;
        int score = Users.ScoreRealUser;
        int level = Users.LevelRealUser;
        // Loaded once and copied for every row.
        GameObject rowPrefab = (GameObject)Resources.Load("LineLeaderBoard");
        GameObject firstPlaceRow = Instantiate(rowPrefab);
        if (rowPrefab != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1 );
            firstPlaceRow.transform.localScale = new Vector3(1, 1, 1 );
            // Cells are found by the child Text names; a child with any other name keeps its
            // authored text.
            var text = firstPlaceRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            var colorHash = colorToHash(MultiplayerSettings.Instance.FirstPlace);
            foreach (var t in text)
            {
                if (t.name == "Nick")
                {
                    // Each cell is wrapped in a Unity rich-text color tag holding the hex color,
                    // and the name gets the place number and a dot in front.
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + "1." + currentUsers[countTopPlayers - 1].name + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[countTopPlayers - 1].level + "</color>";
                }
                if (t.name == "Score")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[countTopPlayers - 1].score + "</color>";
                }
                t.transform.localScale = firstPlaceRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            // SetParent with one argument keeps world position, rotation and scale, so the unit
            // local scale set above may be recalculated against textTable.
            firstPlaceRow.transform.SetParent(textTable.transform);
        }
        else
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }

        GameObject secondPlaceRow = Instantiate(rowPrefab);
        if (rowPrefab != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1);
            secondPlaceRow.transform.localScale = new Vector3(1, 1, 1);
            var colorHash = colorToHash(MultiplayerSettings.Instance.SecondPlace);

            var text = secondPlaceRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            foreach (var t in text)
            {
                if (t.name == "Nick")
                {
                    // Index 98 holds the second-highest score, shown as place 2.
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + "2." + currentUsers[countTopPlayers - 2].name + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[countTopPlayers - 2].level + "</color>";
                }
                if (t.name == "Score")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[countTopPlayers - 2].score + "</color>";
                }
                t.transform.localScale = secondPlaceRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            secondPlaceRow.transform.SetParent(textTable.transform);
        }
        else
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }

        GameObject thirdPlaceRow = Instantiate(rowPrefab);
        if (rowPrefab != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1);
            thirdPlaceRow.transform.localScale = new Vector3(1, 1, 1);
            // Third place uses the general OtherPlace color; only first place, second place and
            // the player row have colors of their own.
            var colorHash = colorToHash(MultiplayerSettings.Instance.OtherPlace);

            var text = thirdPlaceRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            foreach (var t in text)
            {
                if (t.name == "Nick")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + "3." + currentUsers[countTopPlayers - 3].name + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[countTopPlayers - 3].level + "</color>";
                }
                if (t.name == "Score")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[countTopPlayers - 3].score + "</color>";
                }
                t.transform.localScale = thirdPlaceRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            thirdPlaceRow.transform.SetParent(textTable.transform);
        }
        else
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }

        // Marks the gap between the top three and the player's neighbourhood; only the Nick cell
        // gets text, and the other two are cleared.
        GameObject ellipsisRow = Instantiate(rowPrefab);
        if (rowPrefab != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1);
            ellipsisRow.transform.localScale = new Vector3(1, 1, 1);
            var colorHash = colorToHash(MultiplayerSettings.Instance.OtherPlace);

            var text = ellipsisRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            foreach (var t in text)
            {
                Debug.Log("item" + t);
                Debug.Log("name:" + t.name);
                if (t.name == "Nick")
                {
                    // This row carries no place number, so the numbering of the neighbour rows
                    // does not count it.
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + "..." + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "";
                }
                if (t.name == "Score")
                {
                    t.text = "";
                }
                t.transform.localScale = ellipsisRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            ellipsisRow.transform.SetParent(textTable.transform);
        }
        else
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }



        // Needs position of 97 or less; at 98 or 99 the player is second or first, and this row is
        // left out.
        GameObject twoAboveRow = position + 2 < countTopPlayers ? Instantiate(rowPrefab) : null;
        if (twoAboveRow != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1);
            twoAboveRow.transform.localScale = new Vector3(1, 1, 1);
            // Every neighbour row uses OtherPlace; only the player row uses PlayerPlace.
            var colorHash = colorToHash(MultiplayerSettings.Instance.OtherPlace);
            var text = twoAboveRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            foreach (var t in text)
            {
                if (t.name == "Nick")
                {
                    // With position 30, this rival is index 32, shown as place 68.
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + (countTopPlayers - position - 2).ToString() + "." + currentUsers[position + 2].name + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[position + 2].level + "</color>";
                }
                if (t.name == "Score")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[position + 2].score + "</color>";
                }
                t.transform.localScale = twoAboveRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            twoAboveRow.transform.SetParent(textTable.transform);
        }
        else if (rowPrefab == null)
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }

        // Needs position of 98 or less. Near the top these rows can show the same rivals as the
        // fixed top three: at position 97 this row is index 98, place 2 again.
        GameObject oneAboveRow = position + 1 < countTopPlayers ? Instantiate(rowPrefab) : null;
        if (oneAboveRow != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1);
            oneAboveRow.transform.localScale = new Vector3(1, 1, 1);
            var colorHash = colorToHash(MultiplayerSettings.Instance.OtherPlace);
            var text = oneAboveRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            foreach (var t in text)
            {
                if (t.name == "Nick")
                {
                    // At position 30 this is index 31, place 69, directly above the player.
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + (countTopPlayers - position - 1).ToString() + "." + currentUsers[position + 1].name + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[position + 1].level + "</color>";
                }
                if (t.name == "Score")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[position + 1].score + "</color>";
                }
                t.transform.localScale = oneAboveRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            oneAboveRow.transform.SetParent(textTable.transform);
        }
        else if (rowPrefab == null)
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }

        // Player
        GameObject playerRow = Instantiate(rowPrefab);
        if (rowPrefab != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1);
            playerRow.transform.localScale = new Vector3(1, 1, 1);
            var colorHash = colorToHash(MultiplayerSettings.Instance.PlayerPlace);
            var text = playerRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            foreach (var t in text)
            {
                if (t.name == "Nick")
                {
                    // The nick, level and score printed here are the values read before any row
                    // was built, not a list entry.
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + (countTopPlayers - position).ToString() + "." + nick + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + level + "</color>";
                }
                if (t.name == "Score")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + score + "</color>";
                }
                t.transform.localScale = playerRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            playerRow.transform.SetParent(textTable.transform);
        }
        else
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }


        // Needs position of 0 or more. Its place is 101 - position, because the player row takes
        // one place: position 30 shows place 71. At position 99, this row and the next show places
        // 2 and 3 under a first-placed player.
        GameObject oneBelowRow = position >= 0 ? Instantiate(rowPrefab) : null;
        if (oneBelowRow != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1);
            oneBelowRow.transform.localScale = new Vector3(1, 1, 1);
            var colorHash = colorToHash(MultiplayerSettings.Instance.OtherPlace);
            var text = oneBelowRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            foreach (var t in text)
            {

                if (t.name == "Nick")
                {
                    // Rows below the player use indices position and position - 1 (the player's row
                    // is drawn above index position).
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + (countTopPlayers - position + 1).ToString() + "." + currentUsers[position].name + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[position].level + "</color>";
                }
                if (t.name == "Score")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[position].score + "</color>";
                }
                t.transform.localScale = oneBelowRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            oneBelowRow.transform.SetParent(textTable.transform);
        }
        else if (rowPrefab == null)
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }

        // Needs position of 1 or more, so that index position - 1 exists; at position 30 it shows
        // index 29 as place 72.
        GameObject twoBelowRow = position >= 1 ? Instantiate(rowPrefab) : null;
        if (twoBelowRow != null)
        {
            rowPrefab.transform.localScale = new Vector3(1, 1, 1);
            twoBelowRow.transform.localScale = new Vector3(1, 1, 1);
            var colorHash = colorToHash(MultiplayerSettings.Instance.OtherPlace);
            var text = twoBelowRow.GetComponentsInChildren<UnityEngine.UI.Text>();
            foreach (var t in text)
            {
                if (t.name == "Nick")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + (countTopPlayers - position + 2).ToString() + "." + currentUsers[position - 1].name + "</color>";
                }
                if (t.name == "Levels")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[position - 1].level + "</color>";
                }
                if (t.name == "Score")
                {
                    t.text = "<color=" + "\"" + colorHash + "\"" + ">" + currentUsers[position - 1].score + "</color>";
                }
                t.transform.localScale = twoBelowRow.transform.localScale = t.transform.localScale = new Vector3(1, 1, 1);
            }
            twoBelowRow.transform.SetParent(textTable.transform);
        }
        else if (rowPrefab == null)
        {
            Debug.LogError("[MultiplayerPanel] Missing prefab");
            // error
        }


        // Resets each direct child of the object this component sits on to unit scale; rows under
        // textTable are reached only when textTable is that object.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            gameObject.transform.GetChild(i).localScale = new Vector3(1, 1, 1);
        }

    }

    /// <summary>
    /// Returns count * 2.379 spaces, truncated: 10 gives 23, 1 gives 2, and 0 or less gives an
    /// empty string.
    /// </summary>
    String GenSeparator(int count)
    {
        count = (int)(count * 2.379);
        string str = string.Empty;
        for (int i = 0; i < count; ++i)
        {
            str += " ";
        }
        return str;
    }

}
