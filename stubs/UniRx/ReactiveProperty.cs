// Stand-in for the UniRx library, written from its callers: reactive properties, Subject and Unit.
// A reactive property sends its current value to each new subscriber, then only changes of value.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public struct Unit
    {
        public static Unit Default => default;
    }

    /// <summary>
    /// This Subject lacks OnCompleted and OnError and is not an IObserver, unlike UniRx's Subject.
    /// </summary>
    public class Subject<T> : IObservable<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void OnNext(T value)
        {
            foreach (var o in observers.ToArray()) o.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return new Disposer(() => observers.Remove(observer));
        }
    }

    public class ReactiveProperty<T> : IObservable<T>
    {
        T value;
        readonly Subject<T> changed = new Subject<T>();

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changed.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return changed.Subscribe(observer);
        }
    }

    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    public class StringReactiveProperty : ReactiveProperty<string>
    {
        public StringReactiveProperty(string initialValue) : base(initialValue) { }
    }
}
