// Stand-in for Android's main looper: a single-threaded SynchronizationContext on the device's
// thread. It counts the background operations in flight (async void methods and BackgroundWorker
// call OperationStarted/OperationCompleted), so the device can run the posted callbacks until
// all background work is done.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.App
{
    public class UiLoop : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        private int outstanding;
        private Thread thread;

        public bool OnLoopThread => Thread.CurrentThread == thread;

        /// <summary>Makes the calling thread the app's main thread.</summary>
        public void Attach()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
            {
                queue.Enqueue((d, state));
                Monitor.PulseAll(queue);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnLoopThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override void OperationStarted() { Interlocked.Increment(ref outstanding); }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref outstanding);
            lock (queue) Monitor.PulseAll(queue);
        }

        public override SynchronizationContext CreateCopy() { return this; }

        /// <summary>Runs posted callbacks until none is left and no background work is in flight.
        /// False when nothing happened for the given time while work was still in flight.</summary>
        public bool Pump(TimeSpan idle, Action<Exception> error)
        {
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (queue)
                {
                    while (queue.Count == 0)
                    {
                        if (Volatile.Read(ref outstanding) <= 0) return true;
                        if (!Monitor.Wait(queue, idle)) return false;
                    }
                    item = queue.Dequeue();
                }
                try { item.Callback(item.State); }
                catch (Exception e) { error(e); }
            }
        }
    }
}
