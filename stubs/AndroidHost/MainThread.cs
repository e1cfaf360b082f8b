// Stand-in for Android's main looper: one thread runs everything posted to this context, and
// counts the async void handlers that have started and not yet finished.
using System.Collections.Concurrent;

namespace AndroidHost
{
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int running;

        public Thread Thread { get; } = Thread.CurrentThread;

        public int Running => Volatile.Read(ref running);

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
                d(state);
            else
                using (var done = new ManualResetEventSlim())
                {
                    Post(s => { d(s); done.Set(); }, state);
                    done.Wait();
                }
        }

        public override void OperationStarted() => Interlocked.Increment(ref running);

        public override void OperationCompleted() => Interlocked.Decrement(ref running);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs one queued item, waiting for it at most the given time.</summary>
        public bool RunOne(TimeSpan wait)
        {
            if (!queue.TryTake(out var item, wait))
                return false;
            item.callback(item.state);
            return true;
        }
    }
}
