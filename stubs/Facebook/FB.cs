// Stand-in for the Facebook SDK (FB, FBResult): Init calls back at once; logged out until Login, which succeeds and
// calls back; feeds and app events print.
using System;

namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate(FBResult result);

    public class FBResult
    {
    }

    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            Console.WriteLine("[facebook] init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[facebook] activate app");
        }

        public static void Login(string scope, FacebookDelegate callback)
        {
            // Login here succeeds at once with no dialog, unlike the Facebook SDK, where the user
            // may cancel or the call may fail.
            IsLoggedIn = true;
            Console.WriteLine("[facebook] login");
            callback?.Invoke(new FBResult());
        }

        public static void Logout()
        {
            IsLoggedIn = false;
            Console.WriteLine("[facebook] logout");
        }

        public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
            string linkDescription = "", string picture = "")
        {
            Console.WriteLine("[facebook] feed " + linkName + ": " + linkDescription + " " + link);
        }

        public static class AppEvents
        {
            public static void LogEvent(string logEvent)
            {
                Console.WriteLine("[facebook] event " + logEvent);
            }
        }
    }
}
