/*
 * A settings asset holding the four leaderboard place colours, loaded on first use through
 * Instance and cached afterwards.
 */
using UnityEngine;

// Leaderboard colours, from the Resources asset "MultiplayerSettings" if there is one.
public class MultiplayerSettings : ScriptableObject
{
    public Color FirstPlace = new Color(1f, 0.84f, 0f);
    public Color SecondPlace = new Color(0.75f, 0.75f, 0.75f);
    public Color OtherPlace = Color.white;
    public Color PlayerPlace = Color.green;

    private static MultiplayerSettings instance;
    public static MultiplayerSettings Instance
    {
        get
        {
            if (instance == null)
            {
                // Loaded only on the first read. When no such asset exists, a fresh instance
                // carrying the field defaults above is used instead, so callers still get colours.
                instance = Resources.Load<MultiplayerSettings>("MultiplayerSettings");
                if (instance == null)
                    instance = CreateInstance<MultiplayerSettings>();
            }
            return instance;
        }
    }
}
