using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts on a fresh world with no saved data, the scenes registered as the start
    /// registers them, and drives it with the start's own commands.
    /// </summary>
    public abstract class World
    {
        static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".txt");

        protected World()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
            File.Delete(prefsFile);
            UM_AdManager.NetworkGivesNoAd = false;
            Restart();
        }

        /// <summary>
        /// As a new run of the program: the world goes, the saved data stays.
        /// </summary>
        protected static void Restart()
        {
            EngineHost.Reset();
            Scenes.Register();
        }

        /// <summary>
        /// Loads Main and waits until its fade and the stand-ins' first answers are over.
        /// </summary>
        protected static void StartMain()
        {
            SceneManager.LoadScene("Main");
            Do("wait 1.5");
        }

        protected static void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Assert.Null(Program.Execute(command));
            }
        }

        protected static T Find<T>(string name) where T : Behaviour
        {
            return Program.Find<T>(name);
        }

        /// <summary>
        /// Whether an object of that name is active and shows something.
        /// </summary>
        protected static bool Shown(string name)
        {
            return Program.Find<Behaviour>(name) != null;
        }

        protected static string TextOf(string name)
        {
            return Find<UnityEngine.UI.Text>(name).text;
        }

        /// <summary>
        /// What the stand-ins print while the commands run.
        /// </summary>
        protected static string Printed(params string[] commands)
        {
            return Printed(() => Do(commands));
        }

        /// <summary>
        /// What is printed while the action runs.
        /// </summary>
        protected static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }
    }
}
