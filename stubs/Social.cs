// Stand-in for the Unity engine's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): it hands
// every call to the active platform. Until another is activated that is a platform with no sign-in.
using System;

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
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    // A player of a platform; signed in once the platform lets it.
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; set; }
        public virtual void Authenticate(Action<bool> callback) => callback(authenticated);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // The platform active before any other: this device has no service, so nobody signs in or reports.
    public class GameCenterPlatform : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new Impl.LocalUser();
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);
        public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        public void ShowAchievementsUI() => Debug.Log("Not signed in");
        public void ShowLeaderboardUI() => Debug.Log("Not signed in");
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.GameCenter.GameCenterPlatform();

        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
