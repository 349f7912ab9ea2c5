/*
 * Swaps the localization key of child XLocalize components for the key set for the saved
 * character. DoReplace runs on Start and on every character change. It rewrites each child whose
 * key equals findUserLocKey and remembers that child, then reapplies the current key to all
 * remembered components. The list is needed because a rewritten key no longer matches
 * findUserLocKey, so later changes can reach that component only through the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MainCharacter
{
    public class AutoReplaceUserLocKey : MonoBehaviour
    {
        [Header("Этот скрипт предназначен для автоматической", order = 0)]
        [Header("замены ключа локализации в дочерних компонентах", order = 1)]
        [Header("(XLocalize) в соответствии с выбранным персонажем", order = 2)]
        [Header("указанным в переменной selectedCharacterID", order = 3)]
        [Tooltip("Укажите ключи которые нужно заменить в дочерних компонентах XLocalize")]
        [Space(50, order = 4)]
        public string findUserLocKey = "user";
        [Tooltip("Заполните список ключей которыми будет заменятся выже указанный ключ. Будет взят ключ соответствующий выбранному персонажу номер которого указан в сохраняемой переменной selectedCharacterIDKey")]
        [Space(20)]

        public string[] replaceByLockKey;
        int charId = -1;
        List<Component> changedComponents = new List<Component>();

        void Start()
        {
            StaticParams.onCharChanged += DoReplace;
            DoReplace();
        }

        void OnDestroy()
        {
            StaticParams.onCharChanged -= DoReplace;
        }

        void DoReplace()
        {
            charId = StaticParams.GetCharID();
            // If no character is saved (-1) or the index is past the array end, the keys stay as
            // they are; for example, charId 2 with two entries returns here.
            if (charId >= replaceByLockKey.Length || charId < 0 || replaceByLockKey[charId] == null)
            {
                return;
            }
            // Passing true includes inactive children, so hidden parts of the interface are
            // updated too.
            XLocalize[] locKeys = transform.GetComponentsInChildren<XLocalize>(true);
            foreach (XLocalize k in locKeys)
            {
                if (k.Key.Equals(findUserLocKey))
                {
                    k.Key = replaceByLockKey[charId];
                    k.LoadKey();
                    changedComponents.Add(k);
                }
            }
            foreach (Component c in changedComponents)
            {
                // Remembered components whose objects were destroyed compare equal to null in
                // Unity and are skipped.
                if (c != null)
                {
                    (c as XLocalize).Key = replaceByLockKey[charId];
                    (c as XLocalize).LoadKey();
                }
            }
        }

        public void Refresh()
        {
            DoReplace();
        }
    }
}
