// Stand-in for the joystick asset's input manager (CnControls): the axes give the values that the
// on-screen joystick, the host's input, last set.
using System.Collections.Generic;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }
}
