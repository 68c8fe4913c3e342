// Stand-in for UniRx: ISubject, Subject, ReactiveProperty and its Int/Float forms.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public class Subject<T> : ISubject<T>, IDisposable
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        private bool stopped;
        private Exception error;

        public void OnNext(T value)
        {
            if (stopped)
                return;
            foreach (var o in observers.ToArray())
                o.OnNext(value);
        }

        public void OnError(Exception e)
        {
            if (stopped)
                return;
            stopped = true;
            error = e;
            var copy = observers.ToArray();
            observers.Clear();
            foreach (var o in copy)
                o.OnError(e);
        }

        public void OnCompleted()
        {
            if (stopped)
                return;
            stopped = true;
            var copy = observers.ToArray();
            observers.Clear();
            foreach (var o in copy)
                o.OnCompleted();
        }

        // A subscriber that comes after the end gets the end at once.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (stopped)
            {
                if (error != null)
                    observer.OnError(error);
                else
                    observer.OnCompleted();
                return new ActionDisposable(null);
            }
            observers.Add(observer);
            return new ActionDisposable(() => observers.Remove(observer));
        }

        /// <summary>
        /// Dispose here only stops the subject, so later pushes are silently dropped and a later
        /// Subscribe gets OnCompleted at once; UniRx's Subject instead throws
        /// ObjectDisposedException when it is used after Dispose.
        /// </summary>
        public void Dispose()
        {
            stopped = true;
            observers.Clear();
        }
    }

    // A subject whose pushes pass one at a time through a lock (what Synchronize gives for a subject).
    internal sealed class SynchronizedSubject<T> : ISubject<T>
    {
        private readonly ISubject<T> subject;
        private readonly object gate = new object();

        public SynchronizedSubject(ISubject<T> subject)
        {
            this.subject = subject;
        }

        public void OnNext(T value)
        {
            lock (gate)
                subject.OnNext(value);
        }

        public void OnError(Exception error)
        {
            lock (gate)
                subject.OnError(error);
        }

        public void OnCompleted()
        {
            lock (gate)
                subject.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            lock (gate)
                return subject.Subscribe(observer);
        }
    }

    // Holds a value; a subscriber gets the current value at once, then every change.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] private T value;
        [NonSerialized] private Subject<T> changed;

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                    return;
                this.value = value;
                if (changed != null)
                    changed.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            if (changed == null)
                changed = new Subject<T>();
            return changed.Subscribe(observer);
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty()
        {
        }

        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty()
        {
        }

        public FloatReactiveProperty(float initialValue) : base(initialValue)
        {
        }
    }
}
