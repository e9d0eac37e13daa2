/*
 * Checks what finished rounds report to the game service manager: leaderboard values for best
 * score, games played and coins collected, and score achievements.
 */
using Xunit;

namespace Tests
{
    public class ServicesTests : World
    {
        static UM_GameServiceManager Services
        {
            get { return UM_GameServiceManager.instance; }
        }

        [Fact]
        public void RoundEndSubmitsProgressAndUnlocks()
        {
            StartMain();
            Do("click Play", "wait 1", "tap", "score 30", "wait 2", "coin", "coin", "die", "wait 2.5");
            Assert.Equal(30, Services.GetLeaderboardScore("best_score"));
            Assert.Equal(1, Services.GetLeaderboardScore("games_played"));
            Assert.Equal(2, Services.GetLeaderboardScore("coins_collected"));
            Assert.True(Services.IsAchievementUnlocked("score_25"));
            Assert.False(Services.IsAchievementUnlocked("score_100"));

            // Printed captures console output. A second round scoring 10 still submits 30 to
            // best_score, the saved best.
            string printed = Printed("click Restart", "wait 1", "tap", "score 10", "wait 2", "die", "wait 2.5");
            Assert.Contains("submitted 30 to best_score", printed);
            Assert.Equal(30, Services.GetLeaderboardScore("best_score"));
        }

        /// <summary>
        /// Exactly the achievement's score unlocks it, and the saved best counts, not the round's.
        /// </summary>
        [Fact]
        public void AchievementNeedsBestScoreToReachItsScore()
        {
            StartMain();
            Do("click Play", "wait 1", "tap", "score 25", "wait 2", "die", "wait 2.5");
            Assert.True(Services.IsAchievementUnlocked("score_25"));

            // The new run keeps saved data, so a round scoring 0 leaves the saved best at 25 and
            // score_25 still unlocked.
            Restart();
            StartMain();
            Do("click Play", "wait 1", "tap", "die", "wait 2.5");
            Assert.True(Services.IsAchievementUnlocked("score_25"));
        }
    }
}
