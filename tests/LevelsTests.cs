/*
 * Tests the level menu and level rounds: which level buttons are locked, how many goody icons each
 * shows, starting a level, the win and fail screens, and progress saved across a new run. Each
 * test reaches the menu through StartMain and OpenLevels, and plays through Win, which sends the
 * start's commands in order. AssertLevel then reads the result back from which named objects are
 * shown. Level buttons are numbered from 1, while LoadedLevelID counts from 0, so Level1 loads ID
 * 0 and -1 means no level.
 */
using MILETEC;
using Xunit;

namespace Tests
{
    public class LevelsTests : World
    {
        static LevelsManager Levels => Singleton<LevelsManager>.Instance;

        static void OpenLevels()
        {
            // The one-second wait lets the menu transition finish before a test checks the
            // buttons.
            Do("click Levels", "wait 1");
        }

        /// <summary>Plays the level button's level from the levels menu and wins it with that many coins.</summary>
        static void Win(int level, int coins)
        {
            // The tap starts the round once the level has loaded; PressStartsLevelMode shows that
            // this tap moves the game into PLAY.
            Do("click Level" + level, "wait 1", "tap");
            // Each coin command collects one coin, so coins=2 gives a two-goody result.
            // BestKeptAndLastHasNoNext passes 4, and the level then shows all three goodies.
            for (int i = 0; i < coins; i++)
            {
                Do("coin");
            }
            Do("win", "wait 1");
        }

        /// <summary>
        /// A locked level shows its lock and hides its number, and an open level does the reverse.
        /// Exactly the first goodies of three icons are shown: goodies=2 expects Goody1 and Goody2
        /// shown and Goody3 hidden.
        /// </summary>
        static void AssertLevel(int level, bool locked, int goodies)
        {
            Assert.Equal(locked, Shown("Level" + level + "Locked"));
            Assert.Equal(!locked, Shown("Level" + level + "Number"));
            for (int i = 1; i <= 3; i++)
            {
                Assert.Equal(i <= goodies, Shown("Level" + level + "Goody" + i));
            }
        }

        [Fact]
        public void FirstLevelInProgress()
        {
            StartMain();
            OpenLevels();
            AssertLevel(1, false, 0);
            AssertLevel(2, true, 0);
            AssertLevel(3, true, 0);
            // Clicking a locked level keeps the LEVELS menu, loads no level (-1) and shows no
            // loading overlay.
            Do("click Level2", "wait 1");
            Assert.Equal(GameGUI.MenueState.LEVELS, Singleton<GameGUI>.Instance.UIMenueState);
            Assert.Equal(-1, Levels.LoadedLevelID);
            Assert.False(Shown("LoadingOverlay"));
        }

        [Fact]
        public void PressStartsLevelMode()
        {
            StartMain();
            OpenLevels();
            Do("click Level1");
            // The overlay appears at once on the click and is gone after one second.
            Assert.True(Shown("LoadingOverlay"));
            Do("wait 1");
            Assert.False(Shown("LoadingOverlay"));
            Assert.Equal(GameManager.GameMode.LEVELS, Singleton<GameManager>.Instance.CurrentGameMode);
            Assert.Equal(0, Levels.LoadedLevelID);
            Do("tap");
            Assert.Equal(GameManager.GameState.PLAY, Singleton<GameManager>.Instance.CurrentGameState);
        }

        /// <summary>A win shows the round's coins and the next-level button, which plays level 2; failing there hides it.</summary>
        [Fact]
        public void WinThenNextThenFail()
        {
            StartMain();
            OpenLevels();
            Win(1, 2);
            Assert.Equal(GameManager.GameState.GAME_OVER, Singleton<GameManager>.Instance.CurrentGameState);
            Assert.True(Shown("LevelComplete"));
            Assert.True(Shown("LevelCompleteCoin2"));
            Assert.False(Shown("LevelCompleteCoin3"));
            // CoinsOwned is stored as a float in PlayerPrefs and holds the two coins from the win.
            Assert.Equal(2, UnityEngine.PlayerPrefs.GetFloat("CoinsOwned"));
            Do("click NextLevel", "wait 1");
            Assert.Equal(1, Levels.LoadedLevelID);
            // The 2.5-second wait after dying lets the fail screen come up.
            Do("tap", "die", "wait 2.5");
            Assert.True(Shown("LevelFailed"));
            Assert.False(Shown("LevelComplete"));
            Assert.False(Shown("NextLevel"));
        }

        /// <summary>Completion, goodies and progress outlast going home and a new run of the start.</summary>
        [Fact]
        public void ProgressKept()
        {
            StartMain();
            OpenLevels();
            Win(1, 2);
            Do("click LevelEndHome", "wait 1");
            OpenLevels();
            AssertLevel(1, false, 2);
            // Winning level 1 unlocks level 2 only; level 3 stays locked.
            AssertLevel(2, false, 0);
            AssertLevel(3, true, 0);
            // Restart keeps the saved prefs file, so the same state must load again.
            Restart();
            StartMain();
            OpenLevels();
            AssertLevel(1, false, 2);
            AssertLevel(2, false, 0);
            AssertLevel(3, true, 0);
        }

        /// <summary>A worse replay keeps the best goodies and the progress; the category's last level offers no next one.</summary>
        [Fact]
        public void BestKeptAndLastHasNoNext()
        {
            StartMain();
            OpenLevels();
            Win(1, 2);
            Do("click LevelEndHome", "wait 1");
            OpenLevels();
            // This replay of level 1 collects only one coin.
            Win(1, 1);
            Do("click LevelEndHome", "wait 1");
            OpenLevels();
            // The earlier best of two goodies survives the one-coin replay.
            AssertLevel(1, false, 2);
            AssertLevel(3, true, 0);
            Win(2, 4);
            Assert.True(Shown("NextLevel"));
            // Level 3 is won with no coins, then checked for a next button.
            Do("click NextLevel", "wait 1", "tap", "win", "wait 1");
            Assert.True(Shown("LevelComplete"));
            // Level 3 is the category's last level, so its win screen offers no NextLevel.
            Assert.False(Shown("NextLevel"));
            Do("click LevelEndHome", "wait 1");
            OpenLevels();
            // Four coins show three goodies, and the unlocked level 3 shows none.
            AssertLevel(2, false, 3);
            AssertLevel(3, false, 0);
        }
    }
}
