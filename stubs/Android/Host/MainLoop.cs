// Stands in for the Android main (UI) thread: one message loop thread with a SynchronizationContext that posts to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.Host
{
    internal sealed class MainLoop : SynchronizationContext
    {
        internal static MainLoop Instance;
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        readonly Action<Exception> onCrash;
        bool running, stopped;
        int busy;
        long lastActivity = Stopwatch.GetTimestamp();

        internal MainLoop(Action<Exception> onCrash)
        {
            this.onCrash = onCrash;
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        internal bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Enqueue(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw error;
        }
        public override SynchronizationContext CreateCopy() => this;

        internal void Enqueue(Action a)
        {
            lock (queue) { queue.Enqueue(a); Touch(); Monitor.PulseAll(queue); }
        }

        /// <summary>Counts background work (the image loader's downloads) that idle waits should let finish.</summary>
        internal void BeginBusy() { Interlocked.Increment(ref busy); Touch(); }
        internal void EndBusy() { Interlocked.Decrement(ref busy); Touch(); }
        void Touch() => Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action a;
                lock (queue)
                {
                    while (queue.Count == 0 && !stopped) Monitor.Wait(queue);
                    if (stopped) return;
                    a = queue.Dequeue();
                    running = true;
                }
                // An exception from queued work goes to onCrash and the loop keeps running,
                // whereas on Android an uncaught exception on the main thread ends the app's
                // process.
                try { a(); }
                catch (Exception e) { onCrash(e); }
                finally
                {
                    SetSynchronizationContext(this);
                    lock (queue) { running = false; Touch(); }
                }
            }
        }

        /// <summary>Blocks until the queue is empty, nothing is running or busy, and nothing was posted for quietMs (at most maxMs).</summary>
        internal void WaitIdle(int quietMs = 200, int maxMs = 5000)
        {
            var start = Stopwatch.GetTimestamp();
            while (Stopwatch.GetElapsedTime(start).TotalMilliseconds < maxMs)
            {
                bool idle;
                lock (queue) idle = queue.Count == 0 && !running && Volatile.Read(ref busy) <= 0;
                if (idle && Stopwatch.GetElapsedTime(Interlocked.Read(ref lastActivity)).TotalMilliseconds >= quietMs) return;
                Thread.Sleep(15);
            }
        }

        internal void Stop() { lock (queue) { stopped = true; Monitor.PulseAll(queue); } }
    }
}
