/*
 * Turns achievement names into numeric ids, queues each id in a pending list and passes the name
 * on to SteamManager. Initialize only sets a one-time flag.
 */
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public class ConsoleAchievements {

    private static bool _initialized;
    private static List<int> _pendingList = new List<int>();
    private static List<int> _unlockedTrophies = new List<int>();
    private static Dictionary<string, int> cm;
    public static int TOTAL_TROPHIES = 18;

    private static float _waitTime = 15f;
    private static float _waitTimeStats = 15f;

    /// <summary>
    /// Names "1" to "13" keep their number and "16" to "19" become 14 to 17. Any other name,
    /// including "14" and "15", returns before anything is queued or sent.
    /// </summary>
    public static void SetAchievement(string achName)
    {
        int id = -1;
        switch (achName)
        {
            case "1": id = 1; break;
            case "2": id = 2; break;
            case "3": id = 3; break;
            case "4": id = 4; break;
            case "5": id = 5; break;
            case "6": id = 6; break;
            case "7": id = 7; break;
            case "8": id = 8; break;
            case "9": id = 9; break;
            case "10": id = 10; break;
            case "11": id = 11; break;
            case "12": id = 12; break;
            case "13": id = 13; break;
            case "16": id = 14; break;
            case "17": id = 15; break;
            case "18": id = 16; break;
            case "19": id = 17; break;
        }
        if (id == -1)
        {
            return;
        }
        // Calling again with the same name adds the id again, because the list is not checked for
        // duplicates.
        _pendingList.Add(id);
        SteamManager.CompleteAchievement(achName);
    }

    public static void Initialize()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;
    }

    public static void ReviewUnlocked()
    {
    }

    public static void Update()
    {
    }
}
