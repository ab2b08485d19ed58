// Part of the Forms platform stand-in: the UI thread, one message loop with a SynchronizationContext that counts running async void handlers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Forms.Host
{
    internal sealed class MainLoop : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        readonly Action<Exception> onCrash;
        bool running, stopped;
        int operations;
        long lastActivity = Stopwatch.GetTimestamp();

        internal MainLoop(Action<Exception> onCrash)
        {
            this.onCrash = onCrash;
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        internal bool IsCurrent => Thread.CurrentThread == thread;
        internal int Operations => Volatile.Read(ref operations);

        /// <summary>
        /// Unlike the base SynchronizationContext, which queues the callback to the thread pool,
        /// posts here run in order on the single loop thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Enqueue(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }
        /// <summary>
        /// The base class returns a fresh SynchronizationContext; returning this keeps every copy
        /// posting to, and counting on, the same loop.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
        // async void methods (event handlers, OnAppearing) report their start and end here.
        public override void OperationStarted() { Interlocked.Increment(ref operations); Touch(); }
        /// <summary>
        /// The base SynchronizationContext leaves both of these empty; the counter kept here is
        /// what WaitIdle checks.
        /// </summary>
        public override void OperationCompleted() { Interlocked.Decrement(ref operations); Touch(); }

        internal void Enqueue(Action a)
        {
            lock (queue) { queue.Enqueue(a); Touch(); Monitor.PulseAll(queue); }
        }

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
                try { a(); }
                catch (Exception e) { onCrash(e); }
                finally
                {
                    SetSynchronizationContext(this);
                    lock (queue) { running = false; Touch(); }
                }
            }
        }

        /// <summary>Blocks until the queue is empty, nothing runs, no handler is pending (unless waitingForUser says it waits on a dialog) and all was quiet for quietMs.</summary>
        internal void WaitIdle(Func<bool> waitingForUser, int quietMs = 100, int maxMs = 20000)
        {
            var start = Stopwatch.GetTimestamp();
            while (Stopwatch.GetElapsedTime(start).TotalMilliseconds < maxMs)
            {
                bool idle;
                lock (queue) idle = queue.Count == 0 && !running && (Operations <= 0 || waitingForUser());
                if (idle && Stopwatch.GetElapsedTime(Interlocked.Read(ref lastActivity)).TotalMilliseconds >= quietMs) return;
                Thread.Sleep(10);
            }
        }

        /// <summary>Runs f on the loop and returns its result.</summary>
        internal T Invoke<T>(Func<T> f)
        {
            T result = default;
            Send(_ => result = f(), null);
            return result;
        }

        internal void Stop() { lock (queue) { stopped = true; Monitor.PulseAll(queue); } }
    }
}
