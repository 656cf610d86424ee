/*
 * Sends scores to one fixed leaderboard only once the game-service login flag is set, and opens
 * that leaderboard's UI on request.
 */
using UnityEngine;

public class LeaderboardController : MonoBehaviour
{
    //default global leaderboard
    private string leaderboardId = "Leaderboard";

    public void SumbitScore(long score)
    {
        if (GameController.loginForAchievements)
        {
            SA.Pattern.Singleton<UM_GameServiceManager>.Instance.SubmitScore(leaderboardId, score);
        }
    }

    public void ShowLeaderboard()
    {
        SA.Pattern.Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(leaderboardId);
    }

}
