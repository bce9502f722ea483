/*
 * Wraps the cross-platform game service manager as a persistent singleton. Awake subscribes to the
 * connect and disconnect events, which only log, and starts the connection. Other code then
 * submits achievements and leaderboard scores or opens their screens through it.
 */
using UnityEngine;
using SA.Common.Pattern;

public class GPGS : MonoBehaviour
{
    public static GPGS instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);

        GameServiceInit();
    }

    void GameServiceInit()
    {
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
        UM_GameServiceManager.Instance.Connect();
    }

    void OnPlayerConnected()
    {
        Debug.Log("Player Connected");
    }

    void OnPlayerDisconnected()
    {
        Debug.Log("Player Disconnected");
    }


    public void UpdateAchievement(string achievementID)
    {
        // DataController's Score setter passes its achievement keys here as IDs.
        UM_GameServiceManager.Instance.UnlockAchievement(achievementID);
    }

    public void UpdateLeaderBoard(string leaderboardID, long score)
    {
        UM_GameServiceManager.Instance.SubmitScore(leaderboardID, score);
    }

    public void ShowLeaderBoard()
    {
        UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
    }

    public void ShowAchievement()
    {
        UM_GameServiceManager.Instance.ShowAchievementsUI();
    }
}
