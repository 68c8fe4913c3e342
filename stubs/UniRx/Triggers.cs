// Stand-in for UniRx (UniRx.Triggers): ObservableDestroyTrigger, ObservableTrigger2DTrigger and their extensions.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    // Added on demand by AddTo and OnDestroyAsObservable: disposes and signals when its object is destroyed.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        [NonSerialized] private bool calledDestroy;
        [NonSerialized] private Subject<Unit> onDestroy;
        [NonSerialized] private CompositeDisposable disposablesOnDestroy;
        [NonSerialized] private bool awoken;
        [NonSerialized] private bool monitored;

        private void Awake()
        {
            awoken = true;
        }

        // The engine sends OnDestroy only to objects that were once active; for an object still
        // inactive, the destruction is watched each frame instead.
        internal void MonitorIfInactive()
        {
            if (awoken || monitored || calledDestroy)
                return;
            monitored = true;
            var go = gameObject;
            FrameLoop.Add(FrameKind.Update, () =>
            {
                if (awoken || calledDestroy)
                    return false;
                if (go != null)
                    return true;
                OnDestroy();
                return false;
            });
        }

        private void OnDestroy()
        {
            if (calledDestroy)
                return;
            calledDestroy = true;
            if (disposablesOnDestroy != null)
                disposablesOnDestroy.Dispose();
            if (onDestroy != null)
            {
                onDestroy.OnNext(Unit.Default);
                onDestroy.OnCompleted();
            }
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (this == null || calledDestroy)
                return TriggerUtil.Return(Unit.Default);
            if (onDestroy == null)
                onDestroy = new Subject<Unit>();
            MonitorIfInactive();
            return onDestroy;
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy)
            {
                disposable.Dispose();
                return;
            }
            if (disposablesOnDestroy == null)
                disposablesOnDestroy = new CompositeDisposable();
            disposablesOnDestroy.Add(disposable);
            MonitorIfInactive();
        }
    }

    // Receives the engine's 2D trigger messages and hands them on as streams of the other collider.
    public class ObservableTrigger2DTrigger : MonoBehaviour
    {
        [NonSerialized] private Subject<Collider2D> onTriggerEnter2D;
        [NonSerialized] private Subject<Collider2D> onTriggerStay2D;
        [NonSerialized] private Subject<Collider2D> onTriggerExit2D;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (onTriggerEnter2D != null)
                onTriggerEnter2D.OnNext(other);
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (onTriggerStay2D != null)
                onTriggerStay2D.OnNext(other);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (onTriggerExit2D != null)
                onTriggerExit2D.OnNext(other);
        }

        public IObservable<Collider2D> OnTriggerEnter2DAsObservable()
        {
            return onTriggerEnter2D ?? (onTriggerEnter2D = new Subject<Collider2D>());
        }

        public IObservable<Collider2D> OnTriggerStay2DAsObservable()
        {
            return onTriggerStay2D ?? (onTriggerStay2D = new Subject<Collider2D>());
        }

        public IObservable<Collider2D> OnTriggerExit2DAsObservable()
        {
            return onTriggerExit2D ?? (onTriggerExit2D = new Subject<Collider2D>());
        }

        private void OnDestroy()
        {
            if (onTriggerEnter2D != null)
                onTriggerEnter2D.OnCompleted();
            if (onTriggerStay2D != null)
                onTriggerStay2D.OnCompleted();
            if (onTriggerExit2D != null)
                onTriggerExit2D.OnCompleted();
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
                return TriggerUtil.Return(Unit.Default);
            return GetOrAdd<ObservableDestroyTrigger>(gameObject).OnDestroyAsObservable();
        }

        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null)
                return TriggerUtil.Return(Unit.Default);
            return OnDestroyAsObservable(component.gameObject);
        }

        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
                return TriggerUtil.Empty<Collider2D>();
            return GetOrAdd<ObservableTrigger2DTrigger>(gameObject).OnTriggerEnter2DAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null)
                return TriggerUtil.Empty<Collider2D>();
            return OnTriggerEnter2DAsObservable(component.gameObject);
        }

        public static IObservable<Collider2D> OnTriggerStay2DAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
                return TriggerUtil.Empty<Collider2D>();
            return GetOrAdd<ObservableTrigger2DTrigger>(gameObject).OnTriggerStay2DAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerStay2DAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null)
                return TriggerUtil.Empty<Collider2D>();
            return OnTriggerStay2DAsObservable(component.gameObject);
        }

        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
                return TriggerUtil.Empty<Collider2D>();
            return GetOrAdd<ObservableTrigger2DTrigger>(gameObject).OnTriggerExit2DAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null)
                return TriggerUtil.Empty<Collider2D>();
            return OnTriggerExit2DAsObservable(component.gameObject);
        }

        private static T GetOrAdd<T>(GameObject gameObject) where T : Component
        {
            var c = gameObject.GetComponent<T>();
            if (c == null)
                c = gameObject.AddComponent<T>();
            return c;
        }
    }

    internal static class TriggerUtil
    {
        public static IObservable<T> Return<T>(T value)
        {
            return new AnonymousObservable<T>(observer =>
            {
                observer.OnNext(value);
                observer.OnCompleted();
                return null;
            });
        }

        public static IObservable<T> Empty<T>()
        {
            return new AnonymousObservable<T>(observer =>
            {
                observer.OnCompleted();
                return null;
            });
        }
    }
}
