using Example;
using MILETEC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CoreTests : World
    {
        /// <summary>
        /// The background grid's borders as the start prints them.
        /// </summary>
        static string Grid()
        {
            string line = Printed(Program.PrintScreen).Split('\n')[0];
            return line.Substring(line.IndexOf("background ") + 11);
        }

        /// <summary>
        /// How many tiles the background grid holds.
        /// </summary>
        static int Tiles()
        {
            object container = typeof(BackgroundManager).GetField("backgroundContainer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Singleton<BackgroundManager>.Instance);
            return ((GameObject)container).transform.childCount;
        }

        /// <summary>
        /// An object of the test's own with one component, its fields set before it wakes.
        /// </summary>
        static T Make<T>(params (string field, object value)[] fields) where T : Component
        {
            GameObject obj = new GameObject(typeof(T).Name);
            obj.SetActive(false);
            T component = obj.AddComponent<T>();
            foreach ((string field, object value) in fields)
            {
                EngineHost.SetField(component, field, value);
            }
            obj.SetActive(true);
            return component;
        }

        /// <summary>
        /// One column and one row per frame after the camera, in each direction; Play rebuilds
        /// the grid around the origin, and opening the main menu lays it out again without leaving
        /// the old tiles behind.
        /// </summary>
        [Fact]
        public void BackgroundFollowsCamera()
        {
            StartMain();
            Assert.Equal("x -6..6 y -6..6", Grid());
            Do("camera 10 10");
            Assert.Equal("x -3..9 y -3..9", Grid());
            Do("wait 0.5");
            Assert.Equal("x 3..15 y 3..15", Grid());
            Do("camera -10 -10");
            Assert.Equal("x 0..12 y 0..12", Grid());
            Do("wait 0.5", "camera 0 0", "wait 0.5");
            Assert.Equal("x -9..3 y -9..3", Grid());
            Do("click Play");
            Assert.Equal("x -6..6 y -6..6", Grid());
            Do("camera 10 10", "wait 0.5", "die", "wait 2.5", "click GameEndHome", "wait 1");
            Assert.Equal("x -6..6 y -6..6", Grid());
            Assert.Equal(25, Tiles());
        }

        [Fact]
        public void SceneFadesInAndToBlackAfterEndScene()
        {
            SceneManager.LoadScene("Main");
            Do("wait 0.1");
            Assert.True(Find<Image>("SceneFade").color.a > 0.8f);
            Do("wait 1");
            Assert.False(Shown("SceneFade"));
            SceneFadeInOut fade = Make<SceneFadeInOut>();
            Do("wait 1");
            Assert.True(fade.GetComponent<Image>().color.a < 0.05f);
            fade.EndScene();
            Do("wait 0.3");
            Assert.False(fade.FadeEndComplete);
            Do("wait 0.5");
            Assert.True(fade.FadeEndComplete);
            Assert.True(fade.GetComponent<Image>().color.a >= 0.95f);
        }

        [Fact]
        public void RotateAndRandomDirKeepTheirSettings()
        {
            Transform spinner = Make<RotateObject>(("rotateSpeed", 90f), ("rotateDirection", new Vector3(0, 0, 3))).transform;
            Vector3 min = new Vector3(10, 20, 30);
            for (int i = 0; i < 20; i++)
            {
                Vector3 angles = Make<CFX_Demo_RandomDir>(("min", min), ("max", min + new Vector3(1, 1, 1))).transform.eulerAngles;
                Assert.InRange(angles.x, 10, 11);
                Assert.InRange(angles.y, 20, 21);
                Assert.InRange(angles.z, 30, 31);
            }
            Do("wait 1");
            Assert.Equal(90f, spinner.eulerAngles.z, 1);
        }

        /// <summary>
        /// SetEventSystemOnAwake and PlatformEnable do their work on waking and remove themselves.
        /// </summary>
        [Fact]
        public void AwakeHelpers()
        {
            StartMain();
            EventSystem events = Find<EventSystem>("EventSystem");
            Assert.Same(events, EventSystem.current);
            Assert.Null(events.GetComponent<SetEventSystemOnAwake>());
            GameObject kept = Make<PlatformEnable>(("iOS", false), ("wp", false)).gameObject;
            GameObject removed = Make<PlatformEnable>(("android", false)).gameObject;
            Do("wait 0.1");
            Assert.True(kept.activeInHierarchy);
            Assert.Null(kept.GetComponent<PlatformEnable>());
            Assert.False(removed.activeInHierarchy);
        }

        /// <summary>
        /// A shop tab colours its button and the base colour the other; the view's scroll bar goes
        /// back to the top each time it is shown.
        /// </summary>
        [Fact]
        public void ShopTabsColourAndScrollUp()
        {
            StartMain();
            Do("click Shop", "wait 0.5", "click TrailsTab", "wait 0.1");
            Scrollbar bar = Find<Scrollbar>("TrailsScrollbar");
            bar.value = 0;
            Do("click BallsTab", "click TrailsTab", "wait 0.1");
            Assert.Equal(1f, bar.value);
            Assert.Equal(1f, Find<Image>("TrailsTab").color.r);
            Assert.Equal(0.5f, Find<Image>("BallsTab").color.r);
        }
    }
}
