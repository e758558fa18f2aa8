// Stands in for the TouchControlsKit package: the axes of its on-screen controls, which the host
// sets as the touch screen would.
using System.Collections.Generic;
using UnityEngine;

namespace TouchControlsKit
{
    public static class InputManager
    {
        static readonly Dictionary<(string, string), float> axes = new Dictionary<(string, string), float>();

        static InputManager() => Host.reset += axes.Clear;

        /// <summary>The axis of a control ("Horizontal" or "Vertical"), 0 while untouched.</summary>
        public static float GetAxis(string controlName, string axisName) => axes.TryGetValue((controlName, axisName), out var v) ? v : 0;
        public static void SetAxis(string controlName, string axisName, float value) => axes[(controlName, axisName)] = value;
    }
}
