// Stand-in for Lean Touch (Lean.LeanTouch, LeanFinger): the host's touch screen invokes the public static events.
using System;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition;
        public Vector2 LastScreenPosition;

        public Vector2 DeltaScreenPosition { get { return ScreenPosition - LastScreenPosition; } }
    }

    public static class LeanTouch
    {
        // Raised with the frame's drag delta in pixels while exactly one finger is down.
        public static Action<Vector2> OnSoloDrag;
        public static Action<LeanFinger> OnFingerDown;
        public static Action<LeanFinger> OnFingerUp;
    }
}
