// Stand-in for Unity Standard Assets (UnityStandardAssets.CrossPlatformInput): CrossPlatformInputManager and its virtual axes.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();
        private static bool hooked;

        private static void Hook()
        {
            if (hooked)
                return;
            hooked = true;
            // Registered axes are cleared whenever Engine.OnReset fires; the Standard Assets
            // manager has no such reset and keeps them until they are unregistered.
            Engine.OnReset += () => axes.Clear();
        }

        public static bool AxisExists(string name)
        {
            return axes.ContainsKey(name);
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            Hook();
            if (axes.ContainsKey(axis.name))
            {
                Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
                return;
            }
            axes.Add(axis.name, axis);
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            axes.Remove(name);
        }

        // A registered virtual axis (e.g. the on-screen joystick) wins; otherwise the engine's input axis.
        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            if (axes.TryGetValue(name, out axis))
                return axis.GetValue;
            return Input.GetAxis(name);
        }

        public class VirtualAxis
        {
            private float m_Value;

            public string name { get; private set; }

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public void Update(float value)
            {
                m_Value = value;
            }

            public float GetValue
            {
                get { return m_Value; }
            }

            // Unregisters the axis by its name.
            public void Remove()
            {
                UnRegisterVirtualAxis(name);
            }
        }
    }
}
