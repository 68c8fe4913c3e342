// Stand-in for UniRx: the frame pump behind the frame and time sources, driven by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    internal enum FrameKind
    {
        Update,
        LateUpdate,
        FixedUpdate
    }

    // Each entry is a step run once per frame (of its kind) until it returns false or is disposed.
    // An entry made during frame N first runs on frame N+1, as a coroutine started in frame N would.
    internal static class FrameLoop
    {
        private class Entry : IDisposable
        {
            public Func<bool> step;
            public int startFrame;
            public bool done;

            public void Dispose()
            {
                done = true;
            }
        }

        private static readonly List<Entry>[] lists = { new List<Entry>(), new List<Entry>(), new List<Entry>() };
        private static bool hooked;

        public static IDisposable Add(FrameKind kind, Func<bool> step)
        {
            Hook();
            var e = new Entry { step = step, startFrame = Engine.FrameCount };
            lists[(int)kind].Add(e);
            return e;
        }

        private static void Hook()
        {
            if (hooked)
                return;
            hooked = true;
            Engine.OnUpdate += () => Run(lists[(int)FrameKind.Update]);
            Engine.OnLateUpdate += () => Run(lists[(int)FrameKind.LateUpdate]);
            Engine.OnFixedUpdate += () => Run(lists[(int)FrameKind.FixedUpdate]);
            Engine.OnReset += () =>
            {
                foreach (var list in lists)
                {
                    foreach (var e in list)
                        e.done = true;
                    list.Clear();
                }
            };
        }

        private static void Run(List<Entry> list)
        {
            int n = list.Count;
            for (int i = 0; i < n && i < list.Count; i++)
            {
                var e = list[i];
                if (e.done || e.startFrame >= Engine.FrameCount)
                    continue;
                bool keep;
                try
                {
                    keep = e.step();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    keep = false;
                }
                if (!keep)
                    e.done = true;
            }
            list.RemoveAll(e => e.done);
        }
    }
}
