// Stand-in for the platform's game services plug-in: no sign-in or server; each leaderboard's best
// submitted score and the unlocked achievements are kept in memory and printed.
using System.Collections.Generic;
using UnityEngine;

public class UM_GameServiceManager : MonoBehaviour
{
    private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
    private readonly HashSet<string> unlockedAchievements = new HashSet<string>();

    public static UM_GameServiceManager instance
    {
        get { return UM_PlugInObject.Get<UM_GameServiceManager>(); }
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        long best;
        if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
        {
            bestScores[leaderboardId] = score;
        }
        Debug.Log("Game services: submitted " + score + " to " + leaderboardId);
    }

    public long GetLeaderboardScore(string leaderboardId)
    {
        long best;
        bestScores.TryGetValue(leaderboardId, out best);
        return best;
    }

    public void UnlockAchievement(string achievementId)
    {
        if (unlockedAchievements.Add(achievementId))
        {
            Debug.Log("Game services: achievement " + achievementId + " unlocked");
        }
    }

    public bool IsAchievementUnlocked(string achievementId)
    {
        return unlockedAchievements.Contains(achievementId);
    }
}
