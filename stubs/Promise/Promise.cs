// Working replacement of RSG promises (RSG.IPromise, RSG.Promise) for the callers in src/:
// a promise is resolved once; Done/Then callbacks run on resolution (at once if already resolved);
// Promise.All resolves when every given promise has, at once when there are none.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public interface IPromise
    {
        void Done(Action onResolved);
        IPromise Then(Action onResolved);
    }

    public enum PromiseState { Pending, Resolved }

    public class Promise : IPromise
    {
        readonly List<Action> handlers = new List<Action>();

        public PromiseState CurState { get; private set; } = PromiseState.Pending;

        public void Resolve()
        {
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Attempt to resolve a promise that is already in state: " + CurState);
            CurState = PromiseState.Resolved;
            var run = handlers.ToArray();
            handlers.Clear();
            foreach (var h in run) h();
        }

        public void Done(Action onResolved)
        {
            if (onResolved == null) return;
            if (CurState == PromiseState.Resolved) onResolved();
            else handlers.Add(onResolved);
        }

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            Done(() => { onResolved?.Invoke(); next.Resolve(); });
            return next;
        }

        public static IPromise Resolved()
        {
            var p = new Promise();
            p.Resolve();
            return p;
        }

        public static IPromise All(params IPromise[] promises) => All((IEnumerable<IPromise>)promises);

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            var all = new Promise();
            int left = list.Count;
            if (left == 0) { all.Resolve(); return all; }
            foreach (var p in list)
                p.Done(() => { if (--left == 0) all.Resolve(); });
            return all;
        }
    }
}
