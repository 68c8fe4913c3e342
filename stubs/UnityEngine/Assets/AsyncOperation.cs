// Stand-in for the Unity engine (UnityEngine): AsyncOperation, AssetBundleCreateRequest, AssetBundleRequest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Finishes on a later frame, before that frame's Update, so a coroutine that yields it resumes then.
    public class AsyncOperation : CustomYieldInstruction
    {
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static bool hooked;

        Action<AsyncOperation> m_Completed;
        int readyFrame = int.MaxValue;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        /// <summary>
        /// Stored but never read: every operation finishes on schedule, whereas in Unity a scene
        /// load with this set to false stops at progress 0.9 and is not done until it is set back
        /// to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                    value(this);
                else
                    m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        // Finish in the frame after the current one (or the next frame when called between frames).
        internal void FinishNextFrame()
        {
            Hook();
            readyFrame = Engine.FrameCount + 1;
            if (!pending.Contains(this))
                pending.Add(this);
        }

        internal virtual void OnFinish()
        {
        }

        static void Hook()
        {
            if (hooked)
                return;
            hooked = true;
            Engine.OnFixedUpdate += Tick;
            Engine.OnReset += () => pending.Clear();
        }

        static void Tick()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                var op = pending[i];
                if (Engine.FrameCount < op.readyFrame)
                    continue;
                pending.RemoveAt(i--);
                op.progress = 1f;
                op.isDone = true;
                try
                {
                    op.OnFinish();
                    var handler = op.m_Completed;
                    op.m_Completed = null;
                    if (handler != null)
                        handler(op);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        internal string assetName;
        internal Type assetType;

        Object m_Asset;
        bool loaded;

        // Read before it is done, the asset is loaded at once, as Unity does.
        public Object asset
        {
            get
            {
                if (!loaded)
                {
                    loaded = true;
                    m_Asset = bundle != null ? bundle.LoadAsset(assetName, assetType) : null;
                }
                return m_Asset;
            }
        }

        internal override void OnFinish()
        {
            var a = asset;
        }
    }
}
