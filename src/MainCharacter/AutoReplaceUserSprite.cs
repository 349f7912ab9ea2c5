/*
 * Replaces the displayed sprite of child Images with the sprite set for the saved character. It
 * follows the same flow as the key replacer: it runs on Start and on each character change,
 * rewrites matching images, remembers them, and then reapplies the current sprite to every
 * remembered image. Images are matched by findUserSprite's name when that sprite is set, and
 * otherwise by findUserSpriteName.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace MainCharacter
{
    public class AutoReplaceUserSprite : MonoBehaviour
    {
        [Header("Этот скрипт предназначен для автоматической", order = 0)]
        [Header("замены спрайтов в дочерних компонентах", order = 1)]
        [Header("в соответствии с выбранным персонажем", order = 2)]
        [Header("указанным в переменной selectedCharacterID", order = 3)]
        [Tooltip("Либо укажите спрайты которые необходимо будет заменить в дочерних компонентах (необязательно)")]
        public Sprite findUserSprite;
        [Tooltip("Укажите имя спрайтов которые нужно заменить в дочерних компонентах (по умолчанию - user)")]
        [Space(50, order = 4)]
        public string findUserSpriteName = "user";
        [Tooltip("Заполните список спрайтов которыми будет заменятся выже указанный спрайт. Будет взят спрайт соответствующий выбранному персонажу номер которого указан в сохраняемой переменной selectedCharacterIDKey")]
        [Space(20)]

        public Sprite[] replaceBySprites;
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
            // Returns without changes when no character is saved, the index is past the array end,
            // or that slot is empty.
            if (charId >= replaceBySprites.Length || charId < 0 || replaceBySprites[charId] == null)
            {
                return;
            }

            // Inactive children are included.
            Image[] images = transform.GetComponentsInChildren<Image>(true);
            foreach (Image image in images)
            {
                if (findUserSprite == null)
                {
                    // This branch compares the base sprite's name, which setting overrideSprite
                    // leaves unchanged, so images that were already replaced match again.
                    if (image.overrideSprite && image.sprite.name.Equals(findUserSpriteName))
                    {
                        image.overrideSprite = replaceBySprites[charId];
                        changedComponents.Add(image);
                    }
                }
                else if (image.overrideSprite && image.overrideSprite.name.Equals(findUserSprite.name))
                {
                    // This branch compares the shown override's name, which no longer matches
                    // after replacement, so later changes reach the image only through the list.
                    image.overrideSprite = replaceBySprites[charId];
                    changedComponents.Add(image);
                }
            }
            foreach (Component c in changedComponents)
            {
                if (c != null)
                {
                    (c as Image).overrideSprite = replaceBySprites[charId];
                }
            }
        }

        public void Refresh()
        {
            DoReplace();
        }
    }
}
