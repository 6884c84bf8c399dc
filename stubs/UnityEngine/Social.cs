// Stand-in for the Unity engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the active platform
// (by default a local one) is signed out until localUser.Authenticate; ReportScore prints and answers through its
// callback, false while signed out.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void Authenticate(ILocalUser user, Action<bool> callback);

        void ReportScore(long score, string board, Action<bool> callback);
    }

    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            internal Local platform;

            public bool authenticated { get; internal set; }

            public void Authenticate(Action<bool> callback)
            {
                platform.Authenticate(this, callback);
            }
        }

        readonly User user;

        public Local()
        {
            user = new User { platform = this };
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void Authenticate(ILocalUser who, Action<bool> callback)
        {
            user.authenticated = true;
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[social] report score " + score + " to " + board + (user.authenticated ? "" : " (signed out)"));
            callback?.Invoke(user.authenticated);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new Local()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}
