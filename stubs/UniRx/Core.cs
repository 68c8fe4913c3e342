// Stand-in for UniRx: Unit, Tuple, schedulers, disposables and the observer behind Subscribe.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();

        public bool Equals(Unit other)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is Unit;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return "()";
        }
    }

    [Serializable]
    public class Tuple<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        public Tuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public override string ToString()
        {
            return "(" + Item1 + ", " + Item2 + ")";
        }
    }

    /// <summary>
    /// Empty in this stub, unlike UniRx's IScheduler, which has Now and Schedule; passing a
    /// scheduler here only selects an overload.
    /// </summary>
    public interface IScheduler
    {
    }

    // The only scheduler is the main thread, whose time follows the scaled game time.
    public static class Scheduler
    {
        private class MainThreadScheduler : IScheduler
        {
        }

        public static readonly IScheduler MainThread = new MainThreadScheduler();
    }

    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        private readonly List<IDisposable> items = new List<IDisposable>();
        private bool disposed;

        public CompositeDisposable()
        {
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsDisposed
        {
            get { return disposed; }
        }

        // Adding to a disposed composite disposes the item at once.
        public void Add(IDisposable item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            if (disposed)
            {
                item.Dispose();
                return;
            }
            items.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            if (item == null || !items.Remove(item))
                return false;
            item.Dispose();
            return true;
        }

        // Disposes every item; the composite stays usable.
        public void Clear()
        {
            var copy = items.ToArray();
            items.Clear();
            foreach (var d in copy)
                d.Dispose();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            Clear();
        }

        public bool Contains(IDisposable item)
        {
            return items.Contains(item);
        }

        public void CopyTo(IDisposable[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<IDisposable> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal sealed class ActionDisposable : IDisposable
    {
        private Action action;

        public ActionDisposable(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            var a = action;
            action = null;
            if (a != null)
                a();
        }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return subscribe(observer) ?? new ActionDisposable(null);
        }
    }

    // The observer made by Subscribe(callbacks): stops after completion, error or Dispose, and
    // detaches from its source then. An error with no handler, or an exception thrown by a callback,
    // is rethrown to whoever pushed the value (the frame pump logs it).
    internal sealed class CallbackObserver<T> : IObserver<T>, IDisposable
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;
        private readonly Action onCompleted;
        private IDisposable upstream;
        private bool stopped;

        public CallbackObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void SetUpstream(IDisposable d)
        {
            if (stopped)
                d.Dispose();
            else
                upstream = d;
        }

        public void OnNext(T value)
        {
            if (stopped)
                return;
            try
            {
                if (onNext != null)
                    onNext(value);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void OnError(Exception error)
        {
            if (stopped)
                return;
            Dispose();
            if (onError != null)
                onError(error);
            else
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public void OnCompleted()
        {
            if (stopped)
                return;
            Dispose();
            if (onCompleted != null)
                onCompleted();
        }

        public void Dispose()
        {
            stopped = true;
            var d = upstream;
            upstream = null;
            if (d != null)
                d.Dispose();
        }
    }
}
