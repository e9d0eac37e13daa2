/*
 * Tests three scene tools outside the game flow: the Back GUI button, which exists only away from
 * the Preview scene, the image picker showing the newest screenshot, and a coin effect that stops
 * itself. Each test loads its scene directly, not through StartMain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PreviewTests : World
    {
        [Fact]
        public void BackButtonOnlyAwayFromPreview()
        {
            SceneManager.LoadScene("Preview");
            Do("wait 0.1");
            Assert.DoesNotContain("Back", EngineHost.GuiButtons);
            Do("load Multimedia");
            Assert.Contains("Back", EngineHost.GuiButtons);

            Do("gui Back", "wait 0.1");
            Assert.Equal("Preview", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("Back", EngineHost.GuiButtons);
            Do("load Multimedia");
            // Single checks that coming back to Multimedia adds no second Back button.
            Assert.Single(EngineHost.GuiButtons, label => label == "Back");
        }

        [Fact]
        public void PickShowsNewestScreenshot()
        {
            SceneManager.LoadScene("Multimedia");
            Do("click PickImage", "wait 0.1");
            // Before any screenshot the picker shows a 256-wide texture; after SaveScreenshot it
            // shows a 1080×1920 one.
            Assert.Equal(256, SampleTexture().width);

            Do("click SaveScreenshot", "click PickImage", "wait 0.1");
            Assert.Equal(1080, SampleTexture().width);
            Assert.Equal(1920, SampleTexture().height);
        }

        [Fact]
        public void EffectStopsAfterItsDuration()
        {
            SceneManager.LoadScene("Main");
            CFX_Demo_Translate translate = Find<CFX_Demo_Translate>("CoinEffect");
            ParticleSystem particles = translate.GetComponent<ParticleSystem>();
            // The effect is still playing at 2.4 seconds and stopped by 2.6, so its duration falls
            // between them.
            Do("wait 2.4");
            Assert.True(particles.isPlaying);
            Assert.True(translate.enabled);
            Do("wait 0.2");
            Assert.False(particles.isPlaying);
            Assert.False(translate.enabled);
        }

        static Texture2D SampleTexture()
        {
            return Find<Image>("SampleImage").sprite.texture;
        }
    }
}
