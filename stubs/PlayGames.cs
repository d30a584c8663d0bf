// Stand-in for the Play Games sign-in service (GooglePlayGames): no server is reached. Once activated,
// a local player signs in on Authenticate; reports are kept in memory and the UIs print them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class Player : LocalUser
        {
            public override void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        public readonly List<string> achievements = new List<string>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public ILocalUser localUser { get; } = new Player();

        // Makes this platform the one Social uses; an active one stays, signed in or not.
        public static PlayGamesPlatform Activate()
        {
            var platform = Social.Active as PlayGamesPlatform ?? new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!achievements.Contains(achievementID)) achievements.Add(achievementID);
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            callback(true);
        }

        public void ShowAchievementsUI() => Debug.Log("Achievements: " + string.Join(", ", achievements));

        public void ShowLeaderboardUI()
        {
            foreach (var s in scores) Debug.Log("Leaderboard " + s.Key + ": " + s.Value);
        }
    }
}
