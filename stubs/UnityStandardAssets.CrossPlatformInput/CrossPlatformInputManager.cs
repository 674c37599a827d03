// Replacement for Unity Standard Assets' cross-platform input (UnityStandardAssets.CrossPlatformInput), written from the scripts' calls.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    // Named virtual axes that scripts (e.g. on-screen joysticks) write and others read back through GetAxis.
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public class VirtualAxis
        {
            float value;
            public string name { get; }

            // A new axis is only named: RegisterVirtualAxis makes it readable through GetAxis.
            public VirtualAxis(string name) => this.name = name;

            public void Update(float value) => this.value = value;
            public float GetValue => value;
            public void Remove() => UnRegisterVirtualAxis(name);
        }

        // Registers the axis under its name unless that name is taken already.
        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (AxisExists(axis.name)) Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
            else axes[axis.name] = axis;
        }

        public static bool AxisExists(string name) => name != null && axes.ContainsKey(name);

        public static VirtualAxis VirtualAxisReference(string name) => name != null && axes.TryGetValue(name, out var a) ? a : null;

        public static void UnRegisterVirtualAxis(string name)
        {
            if (name != null) axes.Remove(name);
        }

        // The registered virtual axis value, or the engine's input axis when none is registered under that name.
        public static float GetAxis(string name) => axes.TryGetValue(name, out var a) ? a.GetValue : Input.GetAxis(name);

        internal static void ResetCrossPlatformInput() => axes.Clear();
    }
}
