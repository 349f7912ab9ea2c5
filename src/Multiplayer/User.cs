/*
 * Holds one simulated rival's name, score and level, built either from plain values or from a
 * dictionary read from JSON, and converts back to a dictionary with the same three keys. Both
 * constructors end in validation, so a rival that fails it throws instead of being created.
 */
using System;
using System.Collections.Generic;

namespace Multiplayer
{

    /// <summary>
    /// Класс для хранения данных о пользователе мультиплеера
    /// </summary>
    public class User
    {
        public string name = string.Empty;
        public int score = -1;
        public int level = -1;

        private string keyName = "name";
        private string keyScore = "score";
        private string keyLevel = "level";

        public User (string name, int score, int level)
        {
            this.name = name;
            this.score = score;
            this.level = level;

            UserValidation();
        }
        /// <summary>
        /// A missing key keeps the field default of an empty name or -1, which validation then
        /// rejects. Score and level must be boxed as long, because unboxing needs the exact type;
        /// an int or double stored there throws InvalidCastException.
        /// </summary>
        public User(Dictionary<string, object> data)
        {
            if (data.ContainsKey(keyName))
            {
                name = (string)data[keyName];
            }
            if (data.ContainsKey(keyScore))
            {
                score = (int)((long)data[keyScore]);
            }
            if (data.ContainsKey(keyLevel))
            {
                level = (int)((long)data[keyLevel]);
            }

            UserValidation();            
        }

        private void UserValidation()
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new Exception("invalid name");
            }
            if (score < 0)
            {
                throw new Exception("invalid scope");
            }
            if (level < 0)
            {
                throw new Exception("invalid level");
            }
        }

        public Dictionary<string,object> ToDictionary()
        {
            return new Dictionary<string, object>()
            {
                { keyName, name },
                { keyScore, score },
                { keyLevel, level }
            };
        }
    }
}
