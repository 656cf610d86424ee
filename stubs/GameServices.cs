// Stand-in for the mobile game-services and ads plug-in (SA.Pattern.Singleton, UM_GameServiceManager,
// UM_AdManager). Sign-in and ad services are not rebuilt: Connect signs a stand-in player in at once,
// the best score of each leaderboard and the unlocked achievements are kept in memory, and ads are
// only logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Pattern
{
    public static class Singleton<T> where T : new()
    {
        public static T Instance
        {
            get
            {
                if (!Engine.singletons.TryGetValue(typeof(T), out var instance)) Engine.singletons[typeof(T)] = instance = new T();
                return (T)instance;
            }
        }
    }
}

public class UM_GameServiceManager
{
    public static event Action OnPlayerConnected;

    internal Dictionary<string, long> scores = new Dictionary<string, long>();
    internal List<string> achievements = new List<string>();

    public void Connect()
    {
        Debug.Log("Game service: signed in as the stand-in player");
        OnPlayerConnected?.Invoke();
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        if (!scores.TryGetValue(leaderboardId, out long best) || score > best) scores[leaderboardId] = score;
        Debug.Log("Game service: score " + score + " sent to " + leaderboardId);
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Debug.Log("Leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out long best) ? "best " + best : "no score yet"));
    }

    public void UnlockAchievement(string achievementId)
    {
        if (!achievements.Contains(achievementId)) achievements.Add(achievementId);
        Debug.Log("Game service: achievement " + achievementId + " unlocked");
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("Achievements: " + (achievements.Count == 0 ? "none unlocked" : string.Join(", ", achievements)));
    }
}

public static class UM_AdManager
{
    public static event Action OnInterstitialLoaded;
    public static event Action OnInterstitialLoadFail;

    internal static int interstitialsShown;

    public static void Init() { Debug.Log("Ads: ready"); }

    public static void LoadInterstitialAd() { OnInterstitialLoaded?.Invoke(); }

    public static void ShowInterstitialAd()
    {
        interstitialsShown++;
        Debug.Log("Ads: interstitial shown");
    }
}
