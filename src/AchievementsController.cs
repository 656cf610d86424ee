/*
 * Keeps a fixed table of five achievements and forwards unlock and display requests to the
 * UM_GameServiceManager singleton. The table is built once when the component is created. Unlocks
 * are sent only after GameController has marked the player as connected.
 */
using System.Collections.Generic;
using UnityEngine;

public enum AchievementName { Run3000, Run5000, Coins10000, Unlock3, Die50 }
public class AchievementsController : MonoBehaviour
{
    internal List<Achievement> achievementsList;

    public AchievementsController()
    {
        // Entries are added in the same order as the AchievementName values, so an enum value cast
        // to int is its index in this list.
        achievementsList = new List<Achievement>();
        achievementsList.Add(new Achievement(AchievementName.Run3000, "Run 3000 meters", "ACHIEVEMENT_ID_RUN_3000"));
        achievementsList.Add(new Achievement(AchievementName.Run5000, "Run 5000 meters", "ACHIEVEMENT_ID_RUN_5000"));
        achievementsList.Add(new Achievement(AchievementName.Coins10000, "Collect 10000 coins", "ACHIEVEMENT_ID_COINS_10000"));
        achievementsList.Add(new Achievement(AchievementName.Unlock3, "Unlock 3 players", "ACHIEVEMENT_ID_UNLOCK_3"));
        achievementsList.Add(new Achievement(AchievementName.Die50, "Die 50 times", "ACHIEVEMENT_ID_DIE_50"));
    }

    /// <summary>
    /// Looks the achievement up by its enum position. It sends the unlock, using the enum member's
    /// name as the identifier, only when the entry is not flagged complete and a game-service login
    /// has happened.
    /// </summary>
    public void SumbitAchievement(AchievementName name)
    {
        if (!achievementsList[(int)name].achivementComplete && GameController.loginForAchievements)
        {
            SA.Pattern.Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(name.ToString());
        }
    }

    public void ShowAchievements()
    {
        SA.Pattern.Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
    }
}

/// <summary>
/// Plain data for one achievement: its enum key, display text, an identifier string and a
/// completion flag that defaults to false.
/// </summary>
public class Achievement
{
    public AchievementName name;
    public string nameGoogle;
    public string idGoogle;
    public bool achivementComplete;

    public Achievement(AchievementName _name, string _nameGoogle, string _idGoogle, bool _achivementComplete = false)
    {
        name = _name;
        nameGoogle = _nameGoogle;
        idGoogle = _idGoogle;
        achivementComplete = _achivementComplete;
    }
}
