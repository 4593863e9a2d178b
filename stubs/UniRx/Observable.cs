// Stand-in for the UniRx library, written from its callers: Where, Skip, Timer and Subscribe(Action).
// Timer fires once on the engine's frame loop (UnityEngine.Engine.Tick), counting scaled game time.
using System;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            // Completion of the source is not passed on in this stub, because the inner observer's
            // OnCompleted is empty, and an error is thrown where it arrives; UniRx's Where
            // forwards both downstream.
            return new Pipe<T>(o => source.Subscribe(new Observer<T>(v => { if (predicate(v)) o.OnNext(v); })));
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return new Pipe<T>(o =>
            {
                int left = count;
                return source.Subscribe(new Observer<T>(v => { if (left > 0) left--; else o.OnNext(v); }));
            });
        }

        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new Pipe<long>(o =>
            {
                double elapsed = 0;
                Action tick = null;
                tick = () =>
                {
                    elapsed += Time.deltaTime;
                    if (elapsed + 1e-4 < dueTime.TotalSeconds) return;
                    Engine.Tick -= tick;
                    o.OnNext(0L);
                    o.OnCompleted();
                };
                Engine.Tick += tick;
                return new Disposer(() => Engine.Tick -= tick);
            });
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new Observer<T>(onNext));
        }
    }

    class Pipe<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public Pipe(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    class Observer<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        public Observer(Action<T> onNext) { this.onNext = onNext; }
        public void OnNext(T value) => onNext(value);
        public void OnError(Exception error) => throw error;
        public void OnCompleted() { }
    }

    class Disposer : IDisposable
    {
        Action dispose;
        public Disposer(Action dispose) { this.dispose = dispose; }
        public void Dispose() { dispose?.Invoke(); dispose = null; }
    }
}
