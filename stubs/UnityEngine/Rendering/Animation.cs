// Stand-in for the Unity engine (UnityEngine): Animation, AnimationState, AnimationClip.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    // A clip has no curves here, only its name, length and wrap mode (set by whoever builds it).
    public class AnimationClip : Object
    {
        public float length { get; set; }

        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal bool playing;

        internal AnimationState(AnimationClip clip)
        {
            this.clip = clip;
            speed = 1f;
        }

        public AnimationClip clip { get; private set; }

        public string name { get { return clip.name; } }

        public float speed { get; set; }

        public float time { get; set; }

        public float length { get { return clip.length; } }
    }

    // Playing advances the state's time each frame by deltaTime * speed; a clip that does not loop
    // stops (time back to 0) once its length is reached, so a clip of length 0 ends on the next frame.
    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Clip;
        // The clips it can play besides clip (set by the view).
        [SerializeField] private List<AnimationClip> m_Clips = new List<AnimationClip>();
        // Runtime states, not copied by Instantiate.
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public AnimationState this[string name]
        {
            get { return GetState(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (var state in m_States.Values)
                    if (state.playing)
                        return true;
                return false;
            }
        }

        public bool Play()
        {
            return m_Clip != null && Play(m_Clip.name);
        }

        // Stops the other states and plays this one on from its current time.
        public bool Play(string animation)
        {
            var state = GetState(animation);
            if (state == null)
            {
                Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (var other in m_States.Values)
                if (other != state)
                    StopState(other);
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (var state in m_States.Values)
                StopState(state);
        }

        private static void StopState(AnimationState state)
        {
            state.playing = false;
            state.time = 0f;
        }

        private AnimationState GetState(string name)
        {
            if (name == null)
                return null;
            AnimationState state;
            if (m_States.TryGetValue(name, out state))
                return state;
            AnimationClip found = null;
            if (m_Clips != null)
                found = m_Clips.Find(c => c != null && c.name == name);
            if (found == null && m_Clip != null && m_Clip.name == name)
                found = m_Clip;
            if (found == null)
                return null;
            state = new AnimationState(found);
            m_States[name] = state;
            return state;
        }

        private void Update()
        {
            foreach (var state in m_States.Values)
            {
                if (!state.playing)
                    continue;
                state.time += Time.deltaTime * state.speed;
                if (state.clip.wrapMode != WrapMode.Loop && state.time >= state.length)
                    StopState(state);
            }
        }
    }
}
