// Stand-in for the Unity engine: GUI (immediate-mode Button, Label, HorizontalSlider). Nothing is drawn: the host presses buttons by their text and reads what the last OnGUI pass drew.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        /// <summary>Host: what the last OnGUI pass drew, in drawing order.</summary>
        public static readonly List<string> Labels = new List<string>();

        private static string s_Pressed;
        private static string s_Pressing;

        /// <summary>
        /// Host: in the next OnGUI pass, the first Button with this text returns true.
        /// </summary>
        public static void Press(string text)
        {
            s_Pressed = text;
        }

        // Called by the engine before each OnGUI pass.
        internal static void BeginFrame()
        {
            Labels.Clear();
            s_Pressing = s_Pressed;
            s_Pressed = null;
        }

        public static bool Button(Rect position, string text)
        {
            if (s_Pressing == null || s_Pressing != text)
            {
                return false;
            }
            s_Pressing = null;
            return true;
        }

        public static void Label(Rect position, string text)
        {
            Labels.Add(text);
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return value;
        }
    }
}
