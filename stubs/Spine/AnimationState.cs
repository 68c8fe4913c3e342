// Stand-in for the Spine runtime (Spine): AnimationState, TrackEntry, Animation, Event. There is no skeleton data, so every animation lasts 0 seconds.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// Keeps one current TrackEntry per track index, and each may be followed by a chain of queued
    /// entries through Next. Update scales time, fires Start on a fresh entry and advances its
    /// TrackTime once any Delay is used up. It may then fire Complete, and it either swaps in a
    /// queued entry that is due or ends the entry at TrackEnd. End fires at most once per entry,
    /// and each event goes to the entry's handlers and then to the state's.
    /// </summary>
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; set; }

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class EventData
    {
        public string Name { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public EventData(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    public class TrackEntry
    {
        internal bool started;
        internal bool completedOnce;
        internal bool ended;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TrackEnd { get; set; }
        public float TimeScale { get; set; }
        public float AnimationStart { get; set; }
        public float AnimationEnd { get; set; }
        public TrackEntry Next { get; internal set; }

        public bool IsComplete
        {
            get { return TrackTime >= AnimationEnd - AnimationStart; }
        }

        /// <summary>
        /// Entries here raise only Start, End, Complete and Event. The Spine runtime's TrackEntry
        /// also has Interrupt and Dispose events.
        /// </summary>
        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnStart() { if (Start != null) Start(this); }
        internal void OnEnd() { if (End != null) End(this); }
        internal void OnComplete() { if (Complete != null) Complete(this); }
        internal void OnEvent(Spine.Event e) { if (Event != null) Event(this, e); }

        public override string ToString()
        {
            return Animation == null ? "<none>" : Animation.Name;
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public float TimeScale { get; set; }

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public AnimationState(SkeletonData data)
        {
            this.data = data;
            TimeScale = 1f;
        }

        public SkeletonData Data
        {
            get { return data; }
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, FindOrAddAnimation(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null)
            {
                current.Next = null;
                EndEntry(current);
            }
            // Start waits for the next Update here, so listeners added to the returned entry still
            // hear it. The Spine runtime raises Start while SetAnimation is still running.
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Animation animation = FindOrAddAnimation(animationName);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animation, loop);
                first.Delay = delay;
                return first;
            }
            while (last.Next != null)
                last = last.Next;
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            if (delay <= 0f)
                delay = System.Math.Max(delay + (last.AnimationEnd - last.AnimationStart), 0f);
            entry.Delay = delay;
            last.Next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
                return;
            tracks[trackIndex] = null;
            current.Next = null;
            EndEntry(current);
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
                ClearTrack(i);
        }

        // Advances every track: a new entry fires Start, then Complete once time has moved
        // (every update for a looping entry, once otherwise); TrackEnd or a due queued entry ends it.
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                    continue;
                if (!entry.started)
                {
                    entry.started = true;
                    entry.OnStart();
                    if (Start != null) Start(entry);
                    if (tracks[i] != entry)
                        continue;
                }
                float step = delta * entry.TimeScale;
                if (entry.Delay > 0f)
                {
                    entry.Delay -= step;
                    if (entry.Delay > 0f)
                        continue;
                    step = -entry.Delay;
                    entry.Delay = 0f;
                }
                entry.TrackTime += step;
                if (step > 0f && entry.IsComplete && (entry.Loop || !entry.completedOnce))
                {
                    entry.completedOnce = true;
                    entry.OnComplete();
                    if (Complete != null) Complete(entry);
                    if (tracks[i] != entry)
                        continue;
                }
                TrackEntry next = entry.Next;
                if (next != null && entry.TrackTime >= next.Delay)
                {
                    entry.Next = null;
                    next.Delay = 0f;
                    tracks[i] = next;
                    EndEntry(entry);
                    if (tracks[i] == next && !next.started)
                    {
                        next.started = true;
                        next.OnStart();
                        if (Start != null) Start(next);
                    }
                    continue;
                }
                if (entry.TrackTime >= entry.TrackEnd)
                {
                    tracks[i] = null;
                    entry.Next = null;
                    EndEntry(entry);
                }
            }
        }

        private Animation FindOrAddAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName))
                throw new System.ArgumentException("animationName cannot be null or empty.", "animationName");
            // A name the skeleton data does not know gets a new zero-length animation added to it.
            // The Spine runtime throws an ArgumentException for such a name instead.
            Animation animation = data.FindAnimation(animationName);
            if (animation == null)
            {
                animation = new Animation(animationName, 0f);
                data.Animations.Add(animation);
            }
            return animation;
        }

        private TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = new TrackEntry();
            entry.Animation = animation;
            entry.TrackIndex = trackIndex;
            entry.Loop = loop;
            entry.TimeScale = 1f;
            entry.TrackEnd = float.MaxValue;
            entry.AnimationStart = 0f;
            entry.AnimationEnd = animation.Duration;
            return entry;
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            tracks[trackIndex] = entry;
        }

        private void EndEntry(TrackEntry entry)
        {
            if (entry.ended)
                return;
            entry.ended = true;
            entry.OnEnd();
            if (End != null) End(entry);
        }

        // Lets an outside driver (a test) raise a Spine event on the current entry of a track.
        public void FireEvent(int trackIndex, string eventName)
        {
            TrackEntry entry = GetCurrent(trackIndex);
            if (entry == null)
                return;
            Spine.Event e = new Spine.Event(entry.TrackTime, new EventData(eventName));
            entry.OnEvent(e);
            if (Event != null) Event(entry, e);
        }
    }
}
