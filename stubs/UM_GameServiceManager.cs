// Plain stand-in for the Ultimate Mobile game-service plug-in (no game service): the local player signs in at
// once; unlocked achievements and the best score of each leaderboard are kept; each call logs one line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SA.Common.Pattern;

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected, OnPlayerDisconnected;
    public bool IsConnected;
    public HashSet<string> Achievements = new HashSet<string>();
    public Dictionary<string, long> Scores = new Dictionary<string, long>();

    public void Connect()
    {
        IsConnected = true;
        Debug.Log("UM_GameServiceManager: player connected");
        OnPlayerConnected?.Invoke();
    }

    public void UnlockAchievement(string id)
    {
        Achievements.Add(id);
        Debug.Log("UM_GameServiceManager achievement unlocked: " + id);
    }

    public void SubmitScore(string leaderboard, long score)
    {
        if (!Scores.TryGetValue(leaderboard, out var best) || score > best)
            Scores[leaderboard] = score;
        Debug.Log($"UM_GameServiceManager score submitted: {leaderboard} {score}");
    }

    public void ShowLeaderBoardsUI() => Debug.Log("UM_GameServiceManager leaderboards: " + string.Join(", ", Scores.Select(s => s.Key + " " + s.Value)));

    public void ShowAchievementsUI() => Debug.Log("UM_GameServiceManager achievements: " + string.Join(", ", Achievements));
}

namespace SA.Common.Pattern
{
    // The one instance lives on its own object, kept across scenes.
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance => GameObject.Find(typeof(T).Name)?.GetComponent<T>() ?? Create();

        static T Create()
        {
            var owner = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(owner);
            return owner.AddComponent<T>();
        }
    }
}
