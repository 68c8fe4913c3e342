// Stand-in for the Unity engine (UnityEngine): Engine, the stand-in-only frame loop that the host and the tests drive.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static string ResourcesPath;
        public static string StreamingAssetsPath;
        public static float FrameTime = 1f / 30f;
        public static int FrameCount;

        public static event Action OnFixedUpdate;
        public static event Action OnUpdate;
        public static event Action OnLateUpdate;
        public static event Action OnEndOfFrame;
        public static event Action OnReset;

        public static IEnumerable<GameObject> AllGameObjects { get { return World.SceneObjects(); } }

        public static void Frame()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            World.StartPass();
            if (Time.timeScale > 0f)
            {
                // One fixed step per frame; none while the game is paused (timeScale 0), as in Unity.
                World.UpdatePass("FixedUpdate");
                Coroutines.Run(Coroutines.Phase.Fixed);
            }
            Raise(OnFixedUpdate);
            World.StartPass();
            World.UpdatePass("Update");
            Coroutines.Run(Coroutines.Phase.Update);
            Invokes.Run();
            Raise(OnUpdate);
            World.UpdatePass("LateUpdate");
            Raise(OnLateUpdate);
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            Raise(OnEndOfFrame);
            World.ProcessPendingDestroys();
            PlayerPrefs.FlushIfDirty();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Reset()
        {
            World.DestroyAll();
            Coroutines.Clear();
            Invokes.Clear();
            FrameCount = 0;
            Time.ResetClock();
            PlayerPrefs.ResetForNewWorld();
            Raise(OnReset);
        }

        public static void RunInitializeOnLoadMethods(Assembly asm)
        {
            List<MethodInfo> before = new List<MethodInfo>();
            List<MethodInfo> after = new List<MethodInfo>();
            Type[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
            foreach (Type t in types)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a == null || m.GetParameters().Length != 0) continue;
                    (a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? before : after).Add(m);
                }
            foreach (MethodInfo m in before) CallStatic(m);
            foreach (MethodInfo m in after) CallStatic(m);
        }

        static void CallStatic(MethodInfo m)
        {
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // Every subscriber runs; an exception is logged and the frame goes on.
        static void Raise(Action handlers)
        {
            if (handlers == null) return;
            foreach (Action a in handlers.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public static class Time
    {
        static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime;
        static float s_TimeScale = 1f;

        public static float time { get { return s_Time; } }
        /// <summary>
        /// Each Engine.Frame call advances time and deltaTime by exactly FrameTime times timeScale,
        /// whatever wall-clock time has passed; in Unity, deltaTime follows the real length of each
        /// frame.
        /// </summary>
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Returns the unscaled frame clock, which is reset to 0 by Engine.Reset; unlike Unity,
        /// this is not real elapsed time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get { return Engine.FrameCount; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        // The game time one fixed step covers: the engine runs one per frame.
        public static float fixedDeltaTime { get { return Engine.FrameTime * s_TimeScale; } }

        internal static void Advance(float frameTime)
        {
            s_UnscaledDeltaTime = frameTime;
            s_UnscaledTime += frameTime;
            s_DeltaTime = frameTime * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void ResetClock()
        {
            s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
        }
    }
}
