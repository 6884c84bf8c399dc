// Stand-in for the Google Play Games plug-in (PlayGamesPlatform): Activate prints; sign-in and scores then go through
// UnityEngine.Social's active platform (the engine stand-in's).
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Console.WriteLine("[gpgs] activate");
            return Instance;
        }
    }
}
