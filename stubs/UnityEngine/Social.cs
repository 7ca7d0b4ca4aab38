// Stands in for the engine's social API: UnityEngine.Social hands every call to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Null until something assigns it, so the calls below fail their callbacks; the engine's
        /// getter instead always supplies a default platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        // While no platform is active the engine has its own local user: not authenticated, no name.
        class LocalUser : ILocalUser
        {
            public string userName { get { return ""; } }
            public string id { get { return ""; } }
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        }

        static readonly ILocalUser defaultUser = new LocalUser();

        public static ILocalUser localUser { get { return Active == null ? defaultUser : Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null) Active.ReportProgress(achievementID, progress, callback);
            else if (callback != null) callback(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
            else if (callback != null) callback(false);
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            if (Active != null) Active.LoadUsers(userIDs, callback);
            else if (callback != null) callback(new IUserProfile[0]);
        }

        public static void ShowAchievementsUI() { if (Active != null) Active.ShowAchievementsUI(); }

        public static void ShowLeaderboardUI() { if (Active != null) Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
    }
}
