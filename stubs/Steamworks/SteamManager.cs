// Stand-in for the Steam client (Steamworks): records the achievements completed instead of
// sending them to Steam.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamManager
    {
        /// <summary>Stand-in only: achievement names in the order they were completed.</summary>
        public static readonly List<string> Completed = new List<string>();
        public static void CompleteAchievement(string name) => Completed.Add(name);
    }
}
