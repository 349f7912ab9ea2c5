/*
 * Keeps a text log of quest messages and mirrors it to LogFile.txt in the persistent data folder.
 * Awake makes the most recently woken instance the shared Instance and loads any existing file.
 * Each AddEntry overload appends a newline and the entry, optionally inside rich-text color tags
 * and after a localized speaker name when _useNames is set, then rewrites the whole file. Empty
 * entries are ignored.
 */
using System;
using System.IO;
using UnityEngine;

public class QuestLogSystem : MonoBehaviour
{
    #region INSPECTOR

    /// <summary>
    /// When false, any speaker name passed to AddEntry is dropped.
    /// </summary>
    [SerializeField]
    private bool _useNames;

    #endregion
    #region PROPERTIES

    public String Log
    {
        get { return _log; }
    }

    #endregion
    #region FIELDS
    private static QuestLogSystem _instance;

    public static QuestLogSystem Instance
    {
        get { return _instance; }
    }



    private string _logPath = string.Empty;

    private string _log = string.Empty;
    #endregion

    private void Awake()
    {
        _logPath = Application.persistentDataPath+ "/LogFile.txt";
        _instance = this;
        LoadLog();
    }

    public void AddEntry(string entry)
    {
        if (!entry.Equals(string.Empty))
        {
            _log = String.Format("{0}{1}{2}", _log,"\n", entry);
            SaveLog();
        }
    }

    public void AddEntry(string entry, Color color)
    {
        if (!entry.Equals(string.Empty))
        {
            string hexColor = ColorToHex(color);
            _log = String.Format("{0}{1}<color={2}>{3}</color>", _log, "\n", hexColor, entry);
            SaveLog();
        }
    }

    public void AddEntry(string entry, string speakerName)
    {
        if (!entry.Equals(string.Empty))
        {
            if (!_useNames)
            {
                _log = String.Format("{0}{1}{2}", _log, "\n", entry);
                SaveLog();
            }
            else
            {
                _log = String.Format("{0}{1}{2}: {3}", _log, "\n", XLocalization.Get(speakerName), entry);
                SaveLog();
            }
        }
    }

    public void AddEntry(string entry, Color color, string speakerName, Color speakerColor)
    {
        if (!entry.Equals(string.Empty))
        {
            string mesColHex = ColorToHex(color);
            string speakColHex = ColorToHex(speakerColor);
            if (!_useNames)
            {
                _log = String.Format("{0}{1}<color={2}>{3}</color>", _log, "\n", mesColHex,entry);
                SaveLog();
            }
            else
            {
                _log = String.Format("{0}{1}<color={2}>{3}:</color> <color={4}>{5}</color>", _log, "\n", speakColHex, XLocalization.Get(speakerName), mesColHex, entry);
                SaveLog();
            }
        }
    }

    private string ComponentToHex(float component)
    {
        // Values are truncated, not rounded: 0.5 gives 127, which is 7F, and 0.02 gives 5, padded
        // to 05.
        string hexVal = ((int)(255*component)).ToString("X");
        return (hexVal.Length == 1) ? "0" + hexVal : hexVal;
    }

    private string ColorToHex(Color color)
    {
        // Alpha is ignored, which gives a #RRGGBB string for the color tag.
        return '#' + ComponentToHex(color.r) + ComponentToHex(color.g) + ComponentToHex(color.b);
    }

    private void SaveLog()
    {
        // Writes the full log on each entry, so the cost grows with the log's length.
        File.WriteAllText(_logPath, _log);
    }

    private void LoadLog()
    {
        if (File.Exists(_logPath))
        {
            _log = File.ReadAllText(_logPath);
        }
        else
        {
            _log = string.Empty;
        }
    }

    [ContextMenu("ClearLog")]
    void ClearLog()
    {
        // Editor context-menu action that empties the log file on disk.
        File.WriteAllText(Application.persistentDataPath + "/LogFile.txt", string.Empty);
    }
}
