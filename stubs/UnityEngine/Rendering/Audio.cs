// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip.
using System.Collections.Generic;

namespace UnityEngine
{
    // No sound data: a clip is a name and a length.
    public class AudioClip : Object
    {
        private float m_Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }

        public float length { get { return m_Length; } }
    }

    // Nothing is heard: a source keeps its settings and what it is playing. A played clip runs in
    // unscaled time and ends after its length unless the source loops; one-shots run beside it.
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;

        // What is playing: not copied by Instantiate, so a copy starts silent.
        private class RunState
        {
            public bool playing;
            public float time;
            public readonly List<float> oneShotsLeft = new List<float>();
        }

        private readonly RunState m_Run = new RunState();

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get { return m_Run.playing || m_Run.oneShotsLeft.Count > 0; }
        }

        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled)
                return;
            m_Run.playing = true;
            m_Run.time = 0f;
        }

        public void Stop()
        {
            m_Run.playing = false;
            m_Run.time = 0f;
            m_Run.oneShotsLeft.Clear();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            m_Run.oneShotsLeft.Add(clip.length);
        }

        private void Update()
        {
            float dt = Time.unscaledDeltaTime;
            if (m_Run.playing)
            {
                m_Run.time += dt;
                float length = m_Clip != null ? m_Clip.length : 0f;
                if (m_Clip == null || (!m_Loop && m_Run.time >= length))
                {
                    m_Run.playing = false;
                    m_Run.time = 0f;
                }
                else if (m_Loop && length > 0f)
                {
                    m_Run.time %= length;
                }
            }
            var left = m_Run.oneShotsLeft;
            for (int i = left.Count - 1; i >= 0; i--)
            {
                left[i] -= dt;
                if (left[i] <= 0f)
                    left.RemoveAt(i);
            }
        }
    }
}
