/*
 * Tests startup and the general flow: the loading scene's timing, error answers to bad commands,
 * menu fades and Escape, saved progress, pause, sound and music. Program.Execute is called
 * directly where an error text is expected, because Do asserts that every command answers null.
 * Game and Menu read the current singletons, so they stay valid after Restart.
 */
using Example;
using MILETEC;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests : World
    {
        static GameManager Game => Singleton<GameManager>.Instance;

        static GameGUI.MenueState Menu => Singleton<GameGUI>.Instance.UIMenueState;

        [Fact]
        public void LoadingOpensMainAfterThreeSeconds()
        {
            SceneManager.LoadScene("Loading");
            // At 2.9 seconds the text reads 90% and the scene is still Loading; by 3.1 seconds
            // Main shows Play.
            Do("wait 2.9");
            Assert.Equal("90%", TextOf("LoadingText"));
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Do("wait 0.2");
            Assert.True(Shown("Play"));
        }

        [Fact]
        public void BadCommandsAnswerAnErrorAndTheWorldGoesOn()
        {
            SceneManager.LoadScene("Loading");
            // Execute returns error text rather than throwing. A die in the Loading scene answers
            // with a message containing "in this scene".
            Assert.Contains("in this scene", Program.Execute("die"));
            StartMain();
            Assert.Contains("unknown command", Program.Execute("fly away"));
            // OptionsBack is not active until Options is opened, so clicking it is refused until
            // then.
            Assert.Contains("no active button", Program.Execute("click OptionsBack"));
            Do("click Options", "wait 0.5");
            Assert.True(Shown("OptionsBack"));
        }

        /// <summary>
        /// Each panel swaps in under the full fade and Escape leaves it; Escape does nothing in
        /// MAIN and PLAY and resumes from pause.
        /// </summary>
        [Fact]
        public void MenusFadeAndEscapeGoesBack()
        {
            StartMain();
            // Escape in MAIN leaves the state at MAIN.
            Do("key escape");
            Assert.Equal(GameGUI.MenueState.MAIN, Menu);
            foreach (string menu in new[] { "Levels", "Shop", "Options", "HowToPlay", "Progress" })
            {
                Do("click " + menu);
                // Frames run one at a time, up to 60, while Play is still shown. The panel's back
                // button must not appear before Play goes away, so the swap happens under the
                // fade.
                for (int frame = 0; frame < 60 && Shown("Play"); frame++)
                {
                    Assert.False(Shown(menu + "Back"));
                    EngineHost.RunFrame();
                }
                Assert.True(Shown(menu + "Back"));
                // At the swap the fade overlay is nearly opaque, with alpha at least 0.95.
                Assert.True(Find<UnityEngine.UI.Image>("MenueEffect").color.a >= 0.95f);
                Do("key escape", "wait 0.5");
                Assert.True(Shown("Play"));
            }
            // Escape during play keeps the PLAY state.
            Do("click Play", "wait 1", "key escape", "wait 0.5");
            Assert.Equal(GameGUI.MenueState.PLAY, Menu);
            // Escape from pause resumes: Pause is false and the Pause button shows again.
            Do("click Pause", "wait 0.5", "key escape", "wait 1");
            Assert.True(Shown("Pause"));
            Assert.False(Game.Pause);
        }

        /// <summary>
        /// Coins, games played and the best score are saved once a round (die twice counts once,
        /// a lower score keeps the best) and kept in a new run; Restart starts again at 0.
        /// </summary>
        [Fact]
        public void RoundSavesProgressForNextRun()
        {
            StartMain();
            // The second die counts as no extra game, and Restart resets ScoreText to "0".
            Do("click Play", "wait 1", "tap", "score 10", "coin", "wait 2", "die", "die", "wait 2.5", "click Restart", "wait 1");
            Assert.Equal("0", TextOf("ScoreText"));
            Do("tap", "score 5", "wait 2", "die", "wait 2.5", "click GameEndHome", "wait 1");
            Assert.True(Shown("Play"));
            Restart();
            StartMain();
            // Best stays 10 over the second round's 5, one coin is kept, and two games are
            // counted.
            Assert.Equal(10, Game.GetBestScore());
            Assert.Equal(1, Game.GetCoinsOwned());
            Assert.Equal(1, Game.GetCoinsCollected());
            Assert.Equal(2, Game.GetGamesPlayed());
        }

        [Fact]
        public void PauseFreezesPopupsUntilResumeAndNotAfterGameOver()
        {
            StartMain();
            // The score of 10 has not been added after three paused seconds. It lands only after
            // resuming.
            Do("click Play", "wait 1", "tap", "score 10", "click Pause", "wait 3");
            Assert.True(Game.Pause);
            Assert.Equal(0, Game.CurrentScore);
            Do("click Resume", "wait 3");
            Assert.False(Game.Pause);
            Assert.Equal(10, Game.CurrentScore);
            // After dying, clicking Pause does not change the menu from PLAY.
            Do("die", "click Pause", "wait 0.5");
            Assert.Equal(GameGUI.MenueState.PLAY, Menu);
        }

        [Fact]
        public void SoundOffKeptInNewRun()
        {
            StartMain();
            Do("click Sound");
            Assert.True(Shown("SoundDisabled"));
            Restart();
            StartMain();
            Assert.True(Shown("SoundDisabled"));
            // Sound off sets AudioListener.volume to 0 in the new run; turning it on gives 1.
            Assert.Equal(0, AudioListener.volume);
            Do("click Sound");
            Assert.False(Shown("SoundDisabled"));
            Assert.Equal(1, AudioListener.volume);
        }

        /// <summary>
        /// After game over the play music fades out and stops while the menu music comes back.
        /// </summary>
        [Fact]
        public void MusicBackToMenuAfterGameOver()
        {
            StartMain();
            AudioSource menu = Find<AudioSource>("MenueMusic"), play = Find<AudioSource>("BackgroundMusic");
            Do("click Play", "wait 1", "tap", "wait 3", "die", "wait 1");
            // One second after death both tracks play, with the play music below half volume.
            Assert.True(menu.isPlaying && play.isPlaying && play.volume < 0.5f);
            Do("wait 1.5");
            Assert.False(play.isPlaying);
            // 2.5 seconds after death the play music has stopped and the menu music is back at
            // 0.5.
            Assert.Equal(0.5f, menu.volume);
        }
    }
}
