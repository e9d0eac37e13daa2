/*
 * Tests the round flow on the Main scene: the tap that starts play, the menu music fading out,
 * score and coin popups, the death shake and delayed end screen, and the options sliders. Playing
 * brings a fresh scene into the PLAY state, and Game reads the GameManager singleton for state
 * checks. Steps are driven by World's Do, and the tests check timing by waiting set numbers of
 * seconds between checks.
 */
using MILETEC;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameTests : World
    {
        /// <summary>
        /// Read again on every use rather than kept, so it always gives the current singleton.
        /// </summary>
        static GameManager Game => Singleton<GameManager>.Instance;

        static void Playing()
        {
            StartMain();
            // The one second wait lets the menu close; play then begins only on the tap, as
            // PlayWaitsForTap shows.
            Do("click Play", "wait 1", "tap");
        }

        [Fact]
        public void PlayWaitsForTap()
        {
            StartMain();
            Do("click Play", "wait 1");
            Assert.Equal(GameManager.GameState.START, Game.CurrentGameState);
            // Still START three seconds after Play, so only a tap begins the round, never a timer.
            Do("wait 2");
            Assert.Equal(GameManager.GameState.START, Game.CurrentGameState);
            Assert.True(Shown("TapToStart"));
            AudioSource menu = Find<AudioSource>("MenueMusic");
            // Taken before the tap so the fade that follows can be measured against it.
            float menuVolume = menu.volume;
            Do("tap");
            Assert.Equal(GameManager.GameState.PLAY, Game.CurrentGameState);
            Assert.False(Shown("TapToStart"));
            Assert.True(Find<AudioSource>("BackgroundMusic").isPlaying);
            Do("wait 1");
            Assert.True(menu.volume < menuVolume);
            Do("wait 2");
            // Three seconds after the tap, the menu music has stopped outright, not just gone
            // quiet.
            Assert.False(menu.isPlaying);
            Assert.Equal(0.5f, Find<AudioSource>("BackgroundMusic").volume);
        }

        /// <summary>The popup shows its value, flies to the score text, adds it once, and the text pulses.</summary>
        [Fact]
        public void ScorePopup()
        {
            Playing();
            Do("score 10");
            Assert.Equal("10", TextOf("ScorePopupText"));
            // The popup shows its value before the score text adds it.
            Assert.Equal("0", TextOf("ScoreText"));
            Transform scoreText = Find<UnityEngine.UI.Text>("ScoreText").transform;
            float largest = 0;
            // 90 frames of 0.0167 s cover about 1.5 s; the largest scale is recorded because the
            // pulse is over, back at exactly 1, by the end of the loop.
            for (int frame = 0; frame < 90; frame++)
            {
                Do("wait 0.0167");
                largest = System.Math.Max(largest, scoreText.localScale.x);
            }
            Assert.False(Shown("ScorePopupText"));
            Assert.Equal("10", TextOf("ScoreText"));
            Assert.True(largest > 1);
            Assert.Equal(new Vector3(1, 1, 1), scoreText.localScale);
            // Two more seconds with the text unchanged show the score was added only once.
            Do("wait 2");
            Assert.Equal("10", TextOf("ScoreText"));
        }

        [Fact]
        public void CoinCounts()
        {
            Playing();
            Do("coin");
            Assert.Equal("1", TextOf("CoinsText"));
            Assert.True(Shown("CoinPopup"));
            Do("die", "wait 2.5", "click Restart", "wait 1");
            Assert.Equal(GameGUI.MenueState.PLAY, Singleton<GameGUI>.Instance.UIMenueState);
            // After a restart the round is playing again, and the coin popup from the last round
            // must not come back.
            Assert.False(Shown("CoinPopup"));
        }

        /// <summary>Game over shakes the camera back to where it was and opens the end screen two seconds later.</summary>
        [Fact]
        public void DieShakesThenEnds()
        {
            Playing();
            // Moving the camera first puts its rest position away from the origin, so returning
            // there is a real check.
            Do("camera 3 4");
            Vector3 rest = Camera.main.transform.position;
            Do("die");
            Assert.NotEqual(rest, Camera.main.transform.position);
            Do("wait 1.8");
            Assert.Equal(rest, Camera.main.transform.position);
            // At 1.8 s the shake is over but the end screen is not open; at 2.6 s it is, matching
            // the two-second delay.
            Assert.False(Shown("Restart"));
            Assert.Equal(GameGUI.MenueState.PLAY, Singleton<GameGUI>.Instance.UIMenueState);
            Do("wait 0.8");
            Assert.True(Shown("Restart"));
        }

        [Fact]
        public void OptionsSliders()
        {
            StartMain();
            Do("click Options", "wait 1");
            Assert.Equal("50%", TextOf("MusicSliderText"));
            Assert.Equal("50%", TextOf("SfxSliderText"));
            // The music slider sets SoundManager's volume, its label and the saved pref; the sfx
            // slider sets the ClickSound volume and its own label.
            Do("slider MusicSlider 0.8", "slider SfxSlider 0.3");
            Assert.Equal(0.8f, Singleton<SoundManager>.Instance.VolumeMusic);
            Assert.Equal("80%", TextOf("MusicSliderText"));
            Assert.Equal(0.8f, PlayerPrefs.GetFloat("VolumeMusic"));
            Assert.Equal(0.3f, Find<AudioSource>("ClickSound").volume);
            Assert.Equal("30%", TextOf("SfxSliderText"));
        }
    }
}
