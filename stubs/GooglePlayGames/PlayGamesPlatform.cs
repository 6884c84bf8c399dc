// Stand-in for the Google Play Games plug-in (PlayGamesPlatform): Activate makes it the platform the game uses;
// sign-in and scores go through UnityEngine.Social (the engine stand-in).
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
