// Stand-in for the Unity engine (UnityEngine.Video): VideoPlayer.
namespace UnityEngine.Video
{
    // There are no video clips here: a played video reaches its end on the next frame it updates
    // (active and enabled), which raises loopPointReached.
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        // Not copied by Instantiate, so a copy starts stopped.
        private class RunState
        {
            public bool playing;
            public int startFrame;
        }

        private readonly RunState m_Run = new RunState();

        public event EventHandler loopPointReached;

        public bool isPlaying
        {
            get { return m_Run.playing; }
        }

        public void Play()
        {
            m_Run.playing = true;
            m_Run.startFrame = Engine.FrameCount;
        }

        private void Update()
        {
            if (!m_Run.playing || Engine.FrameCount <= m_Run.startFrame)
                return;
            m_Run.playing = false;
            if (loopPointReached != null)
                loopPointReached(this);
        }
    }
}
