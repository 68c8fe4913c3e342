// Stand-in for UniRx: Observable (frame and time sources on the engine's frame loop, operators, Subscribe, AddTo).
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;

namespace UniRx
{
    public static partial class Observable
    {
        // Time sources count the scaled game time (Time.deltaTime), as UniRx's main-thread scheduler.
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return TimerCore(dueTime, null);
        }

        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period)
        {
            return TimerCore(dueTime, period);
        }

        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period, IScheduler scheduler)
        {
            // The scheduler argument is ignored, unlike in UniRx; time always follows the scaled
            // Time.deltaTime.
            return TimerCore(dueTime, period);
        }

        public static IObservable<long> Interval(TimeSpan period)
        {
            return TimerCore(period, period);
        }

        // Fires at most once per frame; the part of a frame past a due time counts towards the next one.
        private static IObservable<long> TimerCore(TimeSpan dueTime, TimeSpan? period)
        {
            return new AnonymousObservable<long>(observer =>
            {
                double next = Math.Max(0.0, dueTime.TotalSeconds);
                double step = period.HasValue ? Math.Max(0.0, period.Value.TotalSeconds) : 0.0;
                double elapsed = 0.0;
                long count = 0;
                return FrameLoop.Add(FrameKind.Update, () =>
                {
                    elapsed += Time.deltaTime;
                    if (elapsed + 1e-6 < next)
                        return true;
                    observer.OnNext(count++);
                    if (!period.HasValue)
                    {
                        observer.OnCompleted();
                        return false;
                    }
                    elapsed -= next;
                    next = step;
                    return true;
                });
            });
        }

        // Emits 0 once dueFrameCount frames have passed (at least one), then completes.
        public static IObservable<long> TimerFrame(int dueFrameCount)
        {
            return new AnonymousObservable<long>(observer =>
            {
                int frames = 0;
                return FrameLoop.Add(FrameKind.Update, () =>
                {
                    if (++frames < dueFrameCount)
                        return true;
                    observer.OnNext(0L);
                    observer.OnCompleted();
                    return false;
                });
            });
        }

        public static IObservable<Unit> NextFrame()
        {
            return new AnonymousObservable<Unit>(observer => FrameLoop.Add(FrameKind.Update, () =>
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                return false;
            }));
        }

        public static IObservable<long> EveryUpdate()
        {
            return EveryFrame(FrameKind.Update);
        }

        public static IObservable<long> EveryLateUpdate()
        {
            return EveryFrame(FrameKind.LateUpdate);
        }

        public static IObservable<long> EveryFixedUpdate()
        {
            return EveryFrame(FrameKind.FixedUpdate);
        }

        private static IObservable<long> EveryFrame(FrameKind kind)
        {
            return new AnonymousObservable<long>(observer =>
            {
                long count = 0;
                return FrameLoop.Add(kind, () =>
                {
                    observer.OnNext(count++);
                    return true;
                });
            });
        }

        // The current value at once, then each change seen at the end of an update. It completes
        // when the source is destroyed (a Unity object) or collected (any other object).
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            return new AnonymousObservable<TProperty>(observer =>
            {
                var unityObject = source as UnityEngine.Object;
                bool isUnity = source is UnityEngine.Object;
                var weak = isUnity ? null : new WeakReference(source);
                TSource held = isUnity ? source : null;
                source = null;
                Func<TSource> get = () => isUnity ? (unityObject == null ? null : held) : (TSource)weak.Target;

                var first = get();
                if (first == null)
                {
                    observer.OnCompleted();
                    return null;
                }
                var comparer = EqualityComparer<TProperty>.Default;
                var last = propertySelector(first);
                first = null;
                observer.OnNext(last);
                return FrameLoop.Add(FrameKind.Update, () =>
                {
                    var target = get();
                    if (target == null)
                    {
                        observer.OnCompleted();
                        return false;
                    }
                    var current = propertySelector(target);
                    if (!comparer.Equals(last, current))
                    {
                        last = current;
                        observer.OnNext(current);
                    }
                    return true;
                });
            });
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return new AnonymousObservable<TR>(observer => source.Subscribe(new SelectObserver<T, TR>(observer, selector)));
        }

        private sealed class SelectObserver<T, TR> : IObserver<T>
        {
            private readonly IObserver<TR> observer;
            private readonly Func<T, TR> selector;

            public SelectObserver(IObserver<TR> observer, Func<T, TR> selector)
            {
                this.observer = observer;
                this.selector = selector;
            }

            // An exception in the selector ends the stream with that error.
            public void OnNext(T value)
            {
                TR result;
                try
                {
                    result = selector(value);
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return;
                }
                observer.OnNext(result);
            }

            public void OnError(Exception error)
            {
                observer.OnError(error);
            }

            public void OnCompleted()
            {
                observer.OnCompleted();
            }
        }

        // Hides the source's identity (a subject cannot be cast back).
        public static IObservable<T> AsObservable<T>(this IObservable<T> source)
        {
            return new AnonymousObservable<T>(o => source.Subscribe(o));
        }

        // Pushes pass one at a time. For a subject the result is still a subject (it can be pushed to).
        public static IObservable<T> Synchronize<T>(this IObservable<T> source)
        {
            var subject = source as ISubject<T>;
            if (subject != null)
                return new SynchronizedSubject<T>(subject);
            return new AnonymousObservable<T>(observer => source.Subscribe(new SynchronizedSubject<T>(new ForwardSubject<T>(observer))));
        }

        private sealed class ForwardSubject<T> : ISubject<T>
        {
            private readonly IObserver<T> observer;

            public ForwardSubject(IObserver<T> observer)
            {
                this.observer = observer;
            }

            public void OnNext(T value)
            {
                observer.OnNext(value);
            }

            public void OnError(Exception error)
            {
                observer.OnError(error);
            }

            public void OnCompleted()
            {
                observer.OnCompleted();
            }

            public IDisposable Subscribe(IObserver<T> o)
            {
                throw new NotSupportedException();
            }
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return SubscribeCore(source, onNext, null, null);
        }

        private static IDisposable SubscribeCore<T>(IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            var observer = new CallbackObserver<T>(onNext, onError, onCompleted);
            observer.SetUpstream(source.Subscribe(observer));
            return observer;
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            // UniRx throws ArgumentNullException for a null disposable or container; this stub
            // makes no such check, so a null container fails with NullReferenceException instead.
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the game object is destroyed (at once if it already is).
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
                trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return AddTo(disposable, gameObjectComponent.gameObject);
        }
    }
}
