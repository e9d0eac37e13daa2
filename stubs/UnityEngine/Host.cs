// Stand-in for the game engine's player and editor (not engine API): what the start and the tests use to register scenes, set fields, run frames and give input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Adds a scene to the build list, in order, with the code that makes its objects.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            World.RegisterScene(name, build);
        }

        /// <summary>
        /// The registered scene names in order; the first is the one the start loads.
        /// </summary>
        public static IReadOnlyList<string> Scenes
        {
            get { return World.sceneNames.AsReadOnly(); }
        }

        /// <summary>
        /// Sets a serialized field by name (any access, searched up the class hierarchy), as a
        /// scene file would; numbers are converted to the field's type.
        /// </summary>
        public static void SetField(object target, string field, object value)
        {
            World.SetField(target, field, value);
        }

        /// <summary>
        /// Runs one frame of the given step.
        /// </summary>
        public static void RunFrame(float step = 1f / 60f)
        {
            World.RunFrame(step);
        }

        /// <summary>
        /// Input.GetKeyDown(key) is true during the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>
        /// Input.GetMouseButtonDown(0) is true during the next frame only.
        /// </summary>
        public static void Touch()
        {
            Input.Touch();
        }

        /// <summary>
        /// GUI.Button with that label returns true in the next frame only.
        /// </summary>
        public static void ClickGui(string label)
        {
            GUI.Click(label);
        }

        /// <summary>
        /// The labels of the GUI buttons drawn in the last frame's OnGUI.
        /// </summary>
        public static IReadOnlyList<string> GuiButtons
        {
            get { return GUI.drawn.AsReadOnly(); }
        }

        /// <summary>
        /// Drops every object (without messages), the scenes, pending loads, coroutines, input,
        /// the clock and the in-memory preferences, as between two runs of the program.
        /// </summary>
        public static void Reset()
        {
            World.Reset();
        }
    }
}
