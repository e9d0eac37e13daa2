using UnityEngine;

namespace MILETEC
{
    /// <summary>
    /// Sends the saved progress to the platform's leaderboards and unlocks the score achievements.
    /// </summary>
    public class PlatformServiceManager : Singleton<PlatformServiceManager>
    {
        [SerializeField]
        private string bestScoreLeaderboardID;
        [SerializeField]
        private string gamesPlayedLeaderboardID;
        [SerializeField]
        private string coinsCollectedLeaderboardID;

        /// <summary>
        /// Each achievement id goes with the score at the same index that unlocks it.
        /// </summary>
        [SerializeField]
        private string[] scoreAchievementIDs;
        [SerializeField]
        private float[] scoreAchievementScores;

        void Awake()
        {
            Singleton<PlatformServiceManager>.InitializeInstance();
        }

        public void SubmitAllLeaderboardScores()
        {
            UM_GameServiceManager.instance.SubmitScore(bestScoreLeaderboardID, (long)Singleton<GameManager>.Instance.GetBestScore());
            UM_GameServiceManager.instance.SubmitScore(gamesPlayedLeaderboardID, (long)Singleton<GameManager>.Instance.GetGamesPlayed());
            UM_GameServiceManager.instance.SubmitScore(coinsCollectedLeaderboardID, (long)Singleton<GameManager>.Instance.GetCoinsCollected());
        }

        public void UnlockScoreAchievements()
        {
            for (int i = 0; i < scoreAchievementIDs.Length; i++)
            {
                // An achievement unlocks once the best score has reached its score.
                if (Singleton<GameManager>.Instance.GetBestScore() >= scoreAchievementScores[i])
                {
                    UM_GameServiceManager.instance.UnlockAchievement(scoreAchievementIDs[i]);
                }
            }
        }
    }
}
