// Stand-in for the Unity engine (UnityEngine): ParticleSystem with its main module.
using System.Collections.Generic;

namespace UnityEngine
{
    // No particles are made: a system keeps its settings and its play state and clock. Playing, the
    // clock runs by deltaTime; a system that does not loop stops by itself once duration + the
    // longest startLifetime have passed.
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            private float m_Min;
            private float m_Max;

            public MinMaxCurve(float constant)
            {
                m_Min = constant;
                m_Max = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_Min = min;
                m_Max = max;
            }

            public float constant
            {
                get { return m_Max; }
            }

            public float constantMin
            {
                get { return m_Min; }
            }

            public float constantMax
            {
                get { return m_Max; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // A view onto the system's settings: writing through a copy changes the system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }


            public MinMaxCurve startLifetime
            {
                get { return m_System.m_StartLifetime; }
                set { m_System.m_StartLifetime = value; }
            }


            public MinMaxCurve startRotation
            {
                get { return m_System.m_StartRotation; }
                set { m_System.m_StartRotation = value; }
            }

            public float startSizeMultiplier
            {
                get { return m_System.m_StartSize.constantMax; }
                set { m_System.m_StartSize = Scaled(m_System.m_StartSize, value); }
            }

            public float startSpeedMultiplier
            {
                get { return m_System.m_StartSpeed.constantMax; }
                set { m_System.m_StartSpeed = Scaled(m_System.m_StartSpeed, value); }
            }

            // The multiplier of a constant curve is its (max) constant; setting it scales both ends.
            private static MinMaxCurve Scaled(MinMaxCurve curve, float multiplier)
            {
                if (curve.constantMax == 0f)
                    return new MinMaxCurve(multiplier);
                float k = multiplier / curve.constantMax;
                return new MinMaxCurve(curve.constantMin * k, multiplier);
            }

        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_StartSize = 1f;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartRotation = 0f;

        // Play state and clock: not copied by Instantiate, so a copy starts stopped.
        private class RunState
        {
            public bool playing;
            public bool paused;
            public float time;
        }

        private readonly RunState m_Run = new RunState();

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return m_Run.playing && !m_Run.paused; }
        }

        public bool isStopped
        {
            get { return !m_Run.playing && !m_Run.paused; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.isStopped)
                    ps.m_Run.time = 0f;
                ps.m_Run.playing = true;
                ps.m_Run.paused = false;
            }
        }

        // Runs the clock forward by t seconds (from 0 when restart) and leaves the system paused there.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (restart)
                    ps.m_Run.time = 0f;
                ps.m_Run.time += t;
                ps.m_Run.playing = false;
                ps.m_Run.paused = true;
            }
        }

        private float TotalLength()
        {
            return m_Duration + m_StartLifetime.constantMax;
        }

        private void Halt()
        {
            m_Run.playing = false;
            m_Run.paused = false;
            m_Run.time = 0f;
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren)
                return new[] { this };
            var list = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
            if (!list.Contains(this))
                list.Insert(0, this);
            return list;
        }

        private void Update()
        {
            if (!isPlaying)
                return;
            m_Run.time += Time.deltaTime;
            if (!m_Loop && m_Run.time >= TotalLength())
                Halt();
        }
    }
}
