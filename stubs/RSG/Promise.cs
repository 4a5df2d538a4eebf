// Stand-in for RSG promises (namespace RSG): pending, resolved or rejected; callbacks run synchronously when the promise settles, or at once if it already has.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise<R> Then<R>(Func<IPromise<R>> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        /// <summary>The returned promise resolves once onRejected has handled a rejection.</summary>
        IPromise Then(Action<T> onResolved, Action<Exception> onRejected);
        IPromise<R> Then<R>(Func<T, R> transform);
        /// <summary>A rejection runs onRejected, then rejects the returned promise with the same exception.</summary>
        IPromise<R> Then<R>(Func<T, IPromise<R>> onResolved, Action<Exception> onRejected);
        void Done(Action<T> onResolved);
    }

    /// <summary>The settling shared by both promise kinds.</summary>
    internal sealed class Settlement
    {
        List<Action> waiting = new List<Action>();
        internal bool Pending => waiting != null;
        internal bool Resolved { get; private set; }
        internal Exception Error { get; private set; }

        internal void Settle(bool resolved, Exception error, Action store = null)
        {
            // Settling twice throws InvalidOperationException here. RSG throws its own
            // PromiseStateException instead.
            if (!Pending)
                throw new InvalidOperationException("The promise is already " + (Resolved ? "resolved." : "rejected."));
            store?.Invoke();
            Resolved = resolved;
            Error = error;
            var run = waiting;
            waiting = null;
            foreach (var action in run)
                action();
        }

        /// <summary>Runs one of the handlers once settled; what they throw rejects next (or is reported when next cannot take it).</summary>
        internal void Pipe(Settlement next, Action<Exception> rejectNext, Action onResolved, Action<Exception> onRejected)
        {
            Action run = () =>
            {
                try
                {
                    if (Resolved) onResolved();
                    else onRejected(Error);
                }
                catch (Exception ex)
                {
                    if (next != null && next.Pending) rejectNext(ex);
                    else Report(ex);
                }
            };
            if (Pending) waiting.Add(run);
            else run();
        }

        /// <summary>A rejection that reached Done with nobody to handle it.</summary>
        internal static void Report(Exception ex) => Console.Error.WriteLine("Unhandled promise rejection: " + ex);
    }

    public class Promise : IPromise
    {
        internal readonly Settlement settlement = new Settlement();

        public void Resolve() => settlement.Settle(true, null);

        public void Reject(Exception ex) => settlement.Settle(false, ex);

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            settlement.Pipe(next.settlement, next.Reject, () => { onResolved(); next.Resolve(); }, next.Reject);
            return next;
        }

        public IPromise<R> Then<R>(Func<IPromise<R>> onResolved)
        {
            var next = new Promise<R>();
            settlement.Pipe(next.settlement, next.Reject, () => onResolved().Then(next.Resolve, next.Reject), next.Reject);
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            settlement.Pipe(next.settlement, next.Reject, next.Resolve, ex => { onRejected(ex); next.Resolve(); });
            return next;
        }

        /// <summary>
        /// A rejection that reaches Done unhandled is only written to the console error stream
        /// here. RSG raises Promise.UnhandledException, which handlers of that event would see.
        /// </summary>
        public void Done(Action onResolved) => settlement.Pipe(null, null, onResolved, Settlement.Report);

        /// <summary>Resolves when every promise has resolved; rejects with the first rejection.</summary>
        public static IPromise All(params IPromise[] promises)
        {
            var all = new Promise();
            int left = promises.Length;
            if (left == 0)
                all.Resolve();
            foreach (var promise in promises)
                promise.Then(() => { if (--left == 0 && all.settlement.Pending) all.Resolve(); })
                    .Catch(ex => { if (all.settlement.Pending) all.Reject(ex); });
            return all;
        }
    }

    public class Promise<T> : IPromise<T>
    {
        internal readonly Settlement settlement = new Settlement();
        T value;

        public void Resolve(T result) => settlement.Settle(true, null, () => value = result);

        public void Reject(Exception ex) => settlement.Settle(false, ex);

        public IPromise Then(Action<T> onResolved) => Then(onResolved, null);

        public IPromise Then(Action<T> onResolved, Action<Exception> onRejected)
        {
            var next = new Promise();
            settlement.Pipe(next.settlement, next.Reject, () => { onResolved(value); next.Resolve(); }, ex =>
            {
                if (onRejected == null)
                {
                    next.Reject(ex);
                    return;
                }
                onRejected(ex);
                next.Resolve();
            });
            return next;
        }

        public IPromise<R> Then<R>(Func<T, R> transform)
        {
            var next = new Promise<R>();
            settlement.Pipe(next.settlement, next.Reject, () => next.Resolve(transform(value)), next.Reject);
            return next;
        }

        public IPromise<R> Then<R>(Func<T, IPromise<R>> onResolved, Action<Exception> onRejected)
        {
            var next = new Promise<R>();
            settlement.Pipe(next.settlement, next.Reject, () => onResolved(value).Then(next.Resolve, next.Reject), ex => { onRejected?.Invoke(ex); next.Reject(ex); });
            return next;
        }

        public void Done(Action<T> onResolved) => settlement.Pipe(null, null, () => onResolved(value), Settlement.Report);

        /// <summary>Resolves with every value, in order, when all have resolved; rejects with the first rejection.</summary>
        public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises)
        {
            var all = new Promise<IEnumerable<T>>();
            var values = new T[promises.Length];
            int left = promises.Length;
            if (left == 0)
                all.Resolve(values);
            for (int i = 0; i < promises.Length; i++)
            {
                int index = i;
                promises[i].Then(v => { values[index] = v; if (--left == 0 && all.settlement.Pending) all.Resolve(values); },
                    ex => { if (all.settlement.Pending) all.Reject(ex); });
            }
            return all;
        }
    }
}
