/*
 * Stores the selected character index in PlayerPrefs and returns -1 when none is saved. Every
 * SetCharID call raises onCharChanged, even when the value is unchanged.
 */
using UnityEngine;

namespace MainCharacter
{
    public class StaticParams
    {
        const string selectedCharacterIDKey = "selectedCharacterID";

        public static event System.Action onCharChanged;

        public static int GetCharID()
        {
            return PlayerPrefs.GetInt(selectedCharacterIDKey, -1);
        }

        public static void SetCharID(int i)
        {
            PlayerPrefs.SetInt(selectedCharacterIDKey, i);
            if (onCharChanged != null)
            {
                onCharChanged();
            }
        }
    }
}
