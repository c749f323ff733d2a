// Stand-in for UniRx (Reactive Extensions for Unity): the types and operators the game uses, handing the
// Rx work on to System.Reactive. Timers run on the engine's scaled clock (MainThreadIgnoreTimeScale on the
// unscaled one); frame operators, coroutines, AddTo, TakeUntilDisable and UI and collision events run on
// the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public interface IScheduler { }

    public static class Scheduler
    {
        sealed class EngineClock : IScheduler
        {
            internal readonly HistoricalScheduler rx = new HistoricalScheduler();
        }

        static EngineClock scaled = new EngineClock(), unscaled = new EngineClock();

        public static IScheduler MainThreadIgnoreTimeScale => unscaled;
        internal static System.Reactive.Concurrency.IScheduler Scaled => scaled.rx;
        internal static System.Reactive.Concurrency.IScheduler Of(IScheduler s) => ((EngineClock)s).rx;

        internal static void Advance()
        {
            Engine.Guard(() => scaled.rx.AdvanceTo(DateTimeOffset.MinValue + TimeSpan.FromSeconds(Time.time)));
            Engine.Guard(() => unscaled.rx.AdvanceTo(DateTimeOffset.MinValue + TimeSpan.FromSeconds(Time.unscaledTime)));
        }

        internal static void Reset()
        {
            scaled = new EngineClock();
            unscaled = new EngineClock();
        }
    }

    public class Subject<T> : IObserver<T>, IObservable<T>
    {
        readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }

    /// <summary>A value that tells its subscribers its current value and each change; the value is serialized.</summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] T value;
        bool hasValue = true;
        /// <summary>
        /// There is no Dispose here; UniRx's ReactiveProperty is disposable and completes its
        /// subscribers when disposed.
        /// </summary>
        readonly System.Reactive.Subjects.Subject<T> changes = new System.Reactive.Subjects.Subject<T>();

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }
        internal ReactiveProperty(IObservable<T> source)
        {
            hasValue = false;
            source.Subscribe(v => Value = v);
        }

        public T Value
        {
            get => value;
            set { if (!hasValue || !EqualityComparer<T>.Default.Equals(this.value, value)) SetValueAndForceNotify(value); }
        }

        public void SetValueAndForceNotify(T v)
        {
            value = v;
            hasValue = true;
            changes.OnNext(v);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (hasValue) observer.OnNext(value);
            return changes.Subscribe(observer);
        }
    }

    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int v) : base(v) { } }
    [Serializable] public class FloatReactiveProperty : ReactiveProperty<float> { public FloatReactiveProperty() { } public FloatReactiveProperty(float v) : base(v) { } }
    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool v) : base(v) { } }
    [Serializable] public class Vector2ReactiveProperty : ReactiveProperty<Vector2> { }
    [Serializable] public class Vector3ReactiveProperty : ReactiveProperty<Vector3> { }

    /// <summary>
    /// A plain list here with no change streams, unlike UniRx's ReactiveCollection, which offers
    /// ObserveAdd, ObserveRemove and the like.
    /// </summary>
    public class ReactiveCollection<T> : Collection<T> { }

    public class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> items = new List<IDisposable>();
        /// <summary>
        /// An item added after Dispose is only stored and never disposed; UniRx's
        /// CompositeDisposable disposes such an item at once.
        /// </summary>
        public void Add(IDisposable d) => items.Add(d);
        public void Clear()
        {
            var all = items.ToArray();
            items.Clear();
            foreach (var d in all) d.Dispose();
        }
        public void Dispose() => Clear();
    }

    public class MessageBroker
    {
        public static MessageBroker Default { get; internal set; } = new MessageBroker();
        readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        Subject<T> Of<T>()
        {
            if (!subjects.TryGetValue(typeof(T), out var s)) subjects[typeof(T)] = s = new Subject<T>();
            return (Subject<T>)s;
        }

        public void Publish<T>(T message) => Of<T>().OnNext(message);
        public IObservable<T> Receive<T>() => Of<T>().AsObservable();
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, Scheduler.Scaled);
        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler) => Rx.Timer(dueTime, Scheduler.Of(scheduler));
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, Scheduler.Scaled);
        public static IObservable<long> EveryUpdate() => Frames(false);
        public static IObservable<long> EveryFixedUpdate() => Frames(true);
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        /// <summary>
        /// Each tick passes Time.frameCount, where UniRx's EveryUpdate and EveryFixedUpdate count
        /// 0, 1, 2 from the subscription. So TimerFrame here gives the first frame number at or
        /// past its due frame instead of 0.
        /// </summary>
        static IObservable<long> Frames(bool fixedStep) => Rx.Create<long>(o =>
        {
            bool live = true;
            Action a = () => { if (live) o.OnNext(Time.frameCount); };
            if (fixedStep) Engine.onFixedUpdate += a; else Engine.onUpdate += a;
            return Disposable.Create(() =>
            {
                live = false;
                if (fixedStep) Engine.onFixedUpdate -= a; else Engine.onUpdate -= a;
            });
        });

        public static IObservable<long> TimerFrame(int frames) => Rx.Defer(() =>
        {
            int due = Time.frameCount + frames;
            return Rx.Take(Rx.Where(Frames(false), f => f >= due), 1);
        });

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) => Rx.Create<Unit>(o =>
        {
            var co = Engine.StartCoroutine(Run(coroutine(), o), null);
            return Disposable.Create(() => Engine.StopCoroutine(co));
        });

        static IEnumerator Run(IEnumerator routine, IObserver<Unit> o)
        {
            yield return routine;
            o.OnNext(Unit.Default);
            o.OnCompleted();
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(_ => { });
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(onNext, e => throw e, () => { });
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => source.Subscribe(onNext, onError, () => { });
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
            source.Subscribe(System.Reactive.Observer.Create(onNext, onError, onCompleted));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);
        public static IObservable<T> Last<T>(this IObservable<T> source) => Rx.LastAsync(source);
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);
        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Rx.AsObservable(source);
        public static IObservable<TR> CombineLatest<TL, TRi, TR>(this IObservable<TL> left, IObservable<TRi> right, Func<TL, TRi, TR> selector) =>
            Rx.CombineLatest(left, right, selector);

        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Defer(() =>
        {
            float open = float.MinValue;
            return Rx.Where(source, _ =>
            {
                if (Time.time < open) return false;
                open = Time.time + (float)dueTime.TotalSeconds;
                return true;
            });
        });

        public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frames) => Rx.Defer(() =>
        {
            int open = int.MinValue;
            return Rx.Where(source, _ =>
            {
                if (Time.frameCount < open) return false;
                open = Time.frameCount + frames;
                return true;
            });
        });

        /// <summary>Gives the last value once no new one has come for that many frames.</summary>
        public static IObservable<T> ThrottleFrame<T>(this IObservable<T> source, int frames) => Rx.Create<T>(o =>
        {
            T latest = default;
            bool pending = false;
            int due = 0;
            // The source's completion is dropped, so the result never completes; UniRx's
            // ThrottleFrame passes completion on.
            var values = source.Subscribe(v => { latest = v; pending = true; due = Time.frameCount + frames; }, o.OnError, () => { });
            var ticks = Frames(false).Subscribe(f =>
            {
                if (!pending || f < due) return;
                pending = false;
                o.OnNext(latest);
            });
            return new System.Reactive.Disposables.CompositeDisposable(values, ticks);
        });

        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component component) =>
            Rx.TakeUntil(source, Rx.Create<Unit>(o =>
            {
                Action a = () => o.OnNext(Unit.Default);
                component.onDisable += a;
                return Disposable.Create(() => component.onDisable -= a);
            }));

        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source) => new ReactiveProperty<T>(source);

        /// <summary>
        /// This never completes; UniRx's version completes once the watched engine object is
        /// destroyed.
        /// </summary>
        public static IObservable<TP> ObserveEveryValueChanged<TS, TP>(this TS source, Func<TS, TP> selector) where TS : class =>
            Rx.DistinctUntilChanged(Rx.Select(Rx.StartWith(Frames(false), 0), _ => selector(source)));

        public static IObservable<AsyncOperation> ToObservable(this AsyncOperation op) => Rx.Create<AsyncOperation>(o =>
        {
            Action done = () => { o.OnNext(op); o.OnCompleted(); };
            if (op.isDone) done(); else op.completed += done;
            return Disposable.Create(() => op.completed -= done);
        });

        public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(o =>
        {
            bool live = true;
            UnityEngine.Events.UnityAction a = () => { if (live) o.OnNext(Unit.Default); };
            button.onClick.AddListener(a);
            return Disposable.Create(() => { live = false; button.onClick.RemoveListener(a); });
        });

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposes when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable => disposable.AddTo(component.gameObject);

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (!gameObject) disposable.Dispose();
            else gameObject.onDestroy += () => disposable.Dispose();
            return disposable;
        }
    }
}

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        public static IObservable<Collision2D> OnCollisionEnter2DAsObservable(this Component component) => component.gameObject.OnCollisionEnter2DAsObservable();

        public static IObservable<Collision2D> OnCollisionEnter2DAsObservable(this GameObject gameObject) =>
            (gameObject.collisions ??= new Subject<Collision2D>()).AsObservable();
    }
}
