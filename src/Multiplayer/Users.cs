/*
 * Keeps a simulated leaderboard of 100 rivals arranged around the real player, whose score and
 * level come from AchievementsManager. The lazy singleton loads the list from PlayerPrefs on first
 * access, and generates and saves one when none is stored. Generation gives the player a random
 * index, lays rival scores on a cubic curve around the player's boosted score, draws names from a
 * JSON resource and sets levels from score thresholds. Index 99 holds the highest score, and
 * ChangeTop moves rivals up as the player gains.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace Multiplayer
{
    public class Users
    {
        public enum Period
        {
            DAY,
            WEEK,
            ALL,
            DEBUG
        }

        private static Users instance;

        public static Users Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Users();                    
                    instance.LoadTopUsers(Period.DAY);
                }
                return instance;
            }
        }

        private string nameBD = "usernames";
        
        /// <summary>
        /// Inclusive bounds of the random index given to the player; the upper one is passed as
        /// highLimit + 1 because Random.Next excludes its maximum.
        /// </summary>
        private int lowLimitForRealPlayer = 25;
        private int highLimitForRealPlayer = 75;

        public static int LevelRealUser
        {
            get
            {
                try
                {
                    return AchievementsManager.CurrentLvl + 1;
                }
                catch (Exception err)
                {
                    Debug.Log(err.Message);
                    return 0;
                }
            }
        }

        public static string NickNameRealUser
        {
            get { return AppInfo.Instance.PlayerName; }
        }

        public static int ScoreRealUser   
        {
            get { return AchievementsManager.CurrentXP; }
        }

        public int PositionRealUser { get { return currentPositionRealPlayer; } }

        private int oldScoreRealUser;

        private int currentPositionRealPlayer = 5;
        private int countTopPlayers = 100;

        /// <summary>
        /// Static, so shared by all instances: the first GetCurrentScore call fills them, and later
        /// calls return the same list and index whatever score they pass.
        /// </summary>
        private static List<int> currentScore;
        private static int position;

        public List<User> currentUsers;

        System.Random randomizer = new System.Random();

        public Users()
        {
        }

        public List<int> GetCurrentScore(int score, out int position)
        {
            if (currentScore == null)
            {
                Users.position = 55;
                currentScore = CalculateTopOnlyScore(score, out Users.position);
            }

            position = Users.position;
            return currentScore;
        }

        public string GetPlayer()
        {
            return GenerateUsers(1)[0];
        }

        public List<string> GetPlayers(int count)
        {
            return GenerateUsers(count);
        }

        public List<string> GetTopPlayer(int count, Period period = Period.DAY)
        {
            return new List<string>();
        }

        public void CalculateTop()
        {
        }

        public void GenerateTop()
        {            
            // Scaling by 1.1 puts the rival at the player's index about 10% ahead; with 1000 XP
            // that rival gets about 1100.
            var scores = CalculateTopOnlyScore((int)(ScoreRealUser * 1.1), out currentPositionRealPlayer);            
            var names = GenerateUsers(countTopPlayers);
            var levels = CalculateLevel(LevelRealUser, currentPositionRealPlayer);
                        
            currentUsers = new List<User>();
            for (int i = 0; i < countTopPlayers; ++i)
            {
                // A names file shorter than the list gives some rivals the same name.
                currentUsers.Add(new User(names[i % names.Count], scores[i], levels[i]));
            }

            // Walking the thresholds from the top down, the last match is the smallest index i of
            // at least 1 whose threshold exceeds the score. With thresholds 0, 100, 300, 600, a
            // score of 250 ends at level 2; a score of 600 or more keeps the level from
            // CalculateLevel.
            foreach (var user in currentUsers)
            {
                for (int i = AchievementsManager.PlayerLevels.Length - 1; i > 0; --i)
                {
                    if (user.score < AchievementsManager.PlayerLevels[i])
                    {
                        user.level = i;
                    }
                }
            }

            SaveTopUsers(Period.DAY);
        }

        /// <summary>
        /// Levels drop by one per 15 places below the player and rise by one per 15 above, never
        /// going under 0. With level 10 at index 40, index 0 gets 10 - 40/15 = 8 and index 99 gets
        /// 10 + 59/15 = 13. The loops use the field, which GenerateTop has just set to the same
        /// value.
        /// </summary>
        private List<int> CalculateLevel(int levelRealPlayer, int positionRealPlayer)
        {
            List<int> result = new List<int>();

            for (int i = 0; i < currentPositionRealPlayer; ++i)
            {
                result.Add(Math.Max(levelRealPlayer - Math.Abs(positionRealPlayer - i) / 15, 0));
            }

            for (int i = currentPositionRealPlayer; i < countTopPlayers; ++i)
            {
                result.Add(Math.Max(levelRealPlayer + Math.Abs(positionRealPlayer - i) / 15, 0));
            }

            return result;
        }

        /// <summary>
        /// Picks the player's index, then scales DistributionFunc so that its value at that index
        /// equals score, and fills all 100 slots in ascending order. With score 1000 and index 25
        /// the factor is 1000 / 16865, so index 99 gets ceil(989891 times that) = 58695. Indices 0
        /// and 1, where the curve is negative, are clamped to 0.
        /// </summary>
        public List<int> CalculateTopOnlyScore(int score, out int position)
        {
            var result = new List<int>();

            currentPositionRealPlayer = randomizer.Next(lowLimitForRealPlayer, highLimitForRealPlayer + 1);
            position = currentPositionRealPlayer;
            double max = score / DistributionFunc(currentPositionRealPlayer); // for others users
            double maxSelf = score / DistributionFunc(currentPositionRealPlayer); // self

            for (int i = 0; i < currentPositionRealPlayer; ++i)
            {
                result.Add(Math.Max(0, (int)Math.Ceiling(maxSelf * DistributionFunc(i))));
            }
            for (int i = currentPositionRealPlayer; i < countTopPlayers; ++i)
            {
                // A score of 0 makes the factor 0, so the curve restarts at the player's index
                // instead: offsets 1, 2 and 3 give -7 (clamped to 0), 6 and 35.
                if (max == 0)
                {
                    result.Add(Math.Max(0, (int)Math.Ceiling(DistributionFunc(i - currentPositionRealPlayer + 1))));
                }
                else
                {
                    result.Add(Math.Max(0, (int)Math.Ceiling(max * DistributionFunc(i))));
                }
            }

            return result;
        }

        /// <summary>
        /// Equals -10 at 0, -7 at 1 and 6 at 2, and rises for every x of 0 or more, which keeps the
        /// generated scores ascending by index.
        /// </summary>
        private double DistributionFunc(double x)
        {
            return x * x * x + 2 * x * x - 10;
        }

        /// <summary>
        /// Returns early when the player's score has not changed. Otherwise each rival gains a
        /// random amount from 0 to 2 * delta - 1, about delta on average; with a delta of 50, a
        /// rival gains 0 to 99.
        /// </summary>
        public void ChangeTop(Period typePeriod = Period.DAY)
        {
            int deltaScore = Math.Abs(ScoreRealUser - oldScoreRealUser);

            if (deltaScore == 0)
                return;

            foreach (var user in currentUsers)
            {
                user.score += randomizer.Next(0, 2 * deltaScore);
                user.level = 99;
                for (int j = AchievementsManager.PlayerLevels.Length - 1; j > 0; --j)
                {
                    if (user.score < AchievementsManager.PlayerLevels[j])
                    {
                        user.level = j;
                    }
                }
            }
            currentUsers.Sort((x, y) => x.score > y.score ? 1 : x.score < y.score ? -1 : 0);

            // The changed list is not saved here; PlayerPrefs is written only by GenerateTop, so a
            // reload starts again from the saved list and the saved score.
            oldScoreRealUser = ScoreRealUser;
            
        }

        public void CalculateXPCurrentLVL()
        {
            for (int i = AchievementsManager.PlayerLevels.Length - 1; i >= 0 ; --i)
            {
            }
        }

        /// <summary>
        /// Scans from the top for the highest index whose score is at or below the player's. The
        /// list needs at least 100 entries. With the player at 500 and indices 30 and 31 at 480 and
        /// 520, it returns 30.
        /// </summary>
        public int GetCurrentPositionRealPlayer()
        {
            for (int i = countTopPlayers - 1; i >= 0; --i)   // положение для реального игрока
            {
                if (currentUsers[i].score <= ScoreRealUser)
                {
                    return i;
                }
            }
            // Reached when every rival outscores the player, who is drawn below index 0.
            return -1;
        }

        public void ResetTop(Period typePeriod = Period.DAY)
        {

        }

        //внутреннее
        private List<string> GenerateUsers(int count = 10)
        {
            // Reads the resource's "username" array and returns the names at up to count distinct
            // random indices; fewer come back when the array is shorter.
            TextAsset file = Resources.Load(nameBD) as TextAsset;

            var data = Json.Deserialize(file.text) as Dictionary<string, object>;
            var usernames = data["username"] as List<object>;

            List<string> result = new List<string>();

            var randomIndex = GetRandomUniqNicks(count, usernames.Count);

            foreach (var index in randomIndex)
            {
                result.Add((string)usernames[index]);
            }
            return result;
        }


        /// <summary>
        /// Draws distinct indices at random until count are collected, or all maxValue of them
        /// when count is larger.
        /// </summary>
        private List<int> GetRandomUniqNicks(int count, int maxValue)
        {
            // Draws again whenever an index is already taken, checked by a linear search; a count
            // or maxValue of zero or less returns an empty list at once.
            var res = new List<int>();
            System.Random random = new System.Random();
            bool isComplete = count <= 0 || maxValue <= 0;

            while (isComplete == false)
            {
                int randomElement = random.Next(maxValue);

                if (res.FindIndex(x => randomElement == x) < 0)
                {
                    res.Add(randomElement);
                    if (res.Count == count || res.Count == maxValue)
                    {
                        isComplete = true;
                    }
                }
            }



            return res;
        }

        private List<int> GetFirstUniqNicks(int count, int maxValue)
        {
            var res = new List<int>();
            for (int i = 0; i < count && i < maxValue; i++)
            {
                res.Add(i);
            }

            return res;
        }

        //Загрузка данных
        private bool SaveTopUsers(Period period = Period.DAY)
        {
            // Stores the list as a JSON array of name, score and level objects, together with the
            // player's score and the save time, under keys suffixed with the period name, then
            // flushes them with PlayerPrefs.Save.
            var dic = new List<Dictionary<string, object>>();

            foreach (var user in currentUsers)
            {
                dic.Add(user.ToDictionary());
            }
            var jsonString = Json.Serialize(dic);

            PlayerPrefs.SetString("Multiplayer_Top_" + period.ToString(), jsonString);
            PlayerPrefs.SetInt("Multiplayer_USER_" + period.ToString(), ScoreRealUser);
            PlayerPrefs.SetString("Multiplayer_Top_Time" + period.ToString(), DateTime.Now.ToString());
            PlayerPrefs.Save();
            return true;
        }

        private void LoadTopUsers(Period period = Period.DAY)
        {
            var jsonString = PlayerPrefs.GetString("Multiplayer_Top_" + period.ToString(), "[]");            
            // With no saved score the current one is used, so the first ChangeTop after a fresh
            // start sees no change and returns early.
            oldScoreRealUser = PlayerPrefs.GetInt("Multiplayer_USER_" + period.ToString(), ScoreRealUser);

            List<object> byDictionary = Json.Deserialize(jsonString) as List<object>;

            currentUsers = new List<User>();
            foreach (var obj in byDictionary)
            {
                if (!(obj is Dictionary<string, object>))
                {
                    Debug.Log("NULL");
                }
                currentUsers.Add(new User( obj as Dictionary<string, object> ));
            }

            if (currentUsers.Count < 1)
            {
                GenerateTop();
            }            
        }
    }

}
