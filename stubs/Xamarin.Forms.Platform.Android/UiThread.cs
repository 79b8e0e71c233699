// Stand-in for Android's main looper: one UI thread that runs posted work in order and timers when
// they are due. It is also that thread's SynchronizationContext, so awaits on it come back to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class UiThread : SynchronizationContext
    {
        sealed class Timer
        {
            public DateTime Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<Timer> timers = new List<Timer>();
        readonly Thread thread;
        bool running;

        /// <summary>Called on the UI thread each time the queue has run empty.</summary>
        public event Action QueueEmptied;

        /// <summary>Exceptions thrown by work items (Android would crash the app); each is printed.</summary>
        public readonly List<Exception> Errors = new List<Exception>();

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) d(state);
            else Invoke(() => d(state));
        }

        public void Enqueue(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add(new Timer { Due = DateTime.UtcNow + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown.</summary>
        public void Invoke(Action action)
        {
            if (IsCurrent) { action(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Enqueue(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>True when nothing is queued or running and no timer is due.</summary>
        public bool IsIdle
        {
            get
            {
                lock (gate)
                {
                    if (running || queue.Count > 0) return false;
                    var now = DateTime.UtcNow;
                    foreach (var t in timers) if (t.Due <= now) return false;
                    return true;
                }
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next = null;
                Timer timer = null;
                lock (gate)
                {
                    while (true)
                    {
                        var now = DateTime.UtcNow;
                        // Queued work always runs before any timer that is due. Android's looper
                        // orders its messages by due time, so there a timer that fell due before a
                        // later post would run first.
                        if (queue.Count > 0) { next = queue.Dequeue(); break; }
                        timer = null;
                        var wait = Timeout.InfiniteTimeSpan;
                        foreach (var t in timers)
                        {
                            if (t.Due <= now) { timer = t; break; }
                            var left = t.Due - now;
                            if (wait == Timeout.InfiniteTimeSpan || left < wait) wait = left;
                        }
                        if (timer != null) { timers.Remove(timer); break; }
                        running = false;
                        Monitor.PulseAll(gate);
                        Monitor.Wait(gate, wait);
                    }
                    running = true;
                }

                if (timer != null)
                {
                    var t = timer;
                    next = () =>
                    {
                        if (t.Callback())
                        {
                            lock (gate)
                            {
                                t.Due = DateTime.UtcNow + t.Interval;
                                timers.Add(t);
                            }
                        }
                    };
                }

                Run(next);

                bool empty;
                lock (gate) empty = queue.Count == 0;
                if (empty && QueueEmptied != null) Run(() => QueueEmptied?.Invoke());
            }
        }

        void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                lock (Errors) Errors.Add(e);
                Console.Error.WriteLine("[ui] unhandled exception on the UI thread: " + e);
            }
        }
    }
}
