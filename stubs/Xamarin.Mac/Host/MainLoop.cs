// Stand-in for the macOS main run loop (macOS host): one main thread whose synchronization context runs posted work, timers and the user's actions read from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Foundation;

namespace Xamarin.Mac.Host
{
    sealed class MainLoop : SynchronizationContext
    {
        static readonly TimeSpan patience = TimeSpan.FromSeconds(30);
        readonly object gate = new object();
        readonly Queue<Action> work = new Queue<Action>();
        readonly Queue<string> lines = new Queue<string>();
        readonly List<NSTimer> timers = new List<NSTimer>();
        readonly Thread thread = Thread.CurrentThread;
        int operations;
        int stuck;
        bool inputEnded;
        internal static MainLoop Current { get; private set; }

        internal static void Install()
        {
            if (Current == null)
            {
                Current = new MainLoop();
                SetSynchronizationContext(Current);
            }
        }

        internal static void Invoke(Action action)
        {
            if (Current == null || Thread.CurrentThread == Current.thread)
            {
                action();
            }
            else
            {
                Current.Send(_ => action(), null);
            }
        }

        internal static void BeginInvoke(Action action)
        {
            if (Current == null)
            {
                action();
            }
            else
            {
                Current.Post(_ => action(), null);
            }
        }

        internal static void Schedule(NSTimer timer) => Current?.Locked(() => Current.timers.Add(timer));

        void Locked(Action action)
        {
            lock (gate)
            {
                action();
                Monitor.PulseAll(gate);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Locked(() => work.Enqueue(() => d(state)));

        // From another thread: waits until the main thread has run it.
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                ExceptionDispatchInfo error = null;
                Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
                error?.Throw();
            }
        }

        // async void methods count themselves here while they run.
        public override void OperationStarted() => Locked(() => operations++);
        public override void OperationCompleted() => Locked(() => stuck = Math.Min(stuck, --operations));
        public override SynchronizationContext CreateCopy() => this;

        internal void ReadInput(TextReader reader)
        {
            new Thread(() =>
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Locked(() => lines.Enqueue(line));
                }
                Locked(() => inputEnded = true);
            }) { IsBackground = true, Name = "standard input" }.Start();
        }

        // Runs posted work and due timers; takes the next line only when idle: nothing posted, no async operation running (up to 30 s without progress), no one-shot timer due within a second.
        // At the end of input calls atEnd and returns.
        internal void Run(Func<bool> done, Action atEnd)
        {
            var progress = DateTime.UtcNow;
            while (!done())
            {
                Action next = null;
                string line = null;
                lock (gate)
                {
                    var now = DateTime.UtcNow;
                    timers.RemoveAll(t => !t.IsValid);
                    var due = timers.FirstOrDefault(t => t.FireDate <= now);
                    var busy = operations > stuck || timers.Any(t => !t.Repeats && t.FireDate <= now.AddSeconds(1));
                    if (busy && work.Count == 0 && due == null && now - progress > patience)
                    {
                        Console.Error.WriteLine("main loop: async work still running after 30 s; going on");
                        stuck = operations;
                        busy = false;
                    }
                    if (work.Count > 0)
                    {
                        next = work.Dequeue();
                    }
                    else if (due != null)
                    {
                        next = () => Fire(due);
                    }
                    else if (!busy && lines.Count > 0)
                    {
                        line = lines.Dequeue();
                    }
                    else if (!busy && inputEnded)
                    {
                        next = atEnd;
                        done = () => true;
                    }
                    else
                    {
                        var wait = timers.Select(t => t.FireDate - now).DefaultIfEmpty(TimeSpan.FromMilliseconds(100)).Min();
                        Monitor.Wait(gate, wait < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : wait > TimeSpan.FromMilliseconds(100) ? TimeSpan.FromMilliseconds(100) : wait);
                        continue;
                    }
                }
                Guard(next ?? (() => UserActions.Perform(line)));
                progress = DateTime.UtcNow;
            }
        }

        // A modal session: async work already running waits on it, so the user's actions are taken at once.
        internal void RunModal(Func<bool> done, Action atEnd)
        {
            var outer = 0;
            Locked(() => (outer, stuck) = (stuck, operations));
            try
            {
                Run(done, atEnd);
            }
            finally
            {
                Locked(() => stuck = Math.Min(outer, operations));
            }
        }

        static void Fire(NSTimer timer)
        {
            if (timer.Repeats)
            {
                timer.FireDate = DateTime.UtcNow.AddSeconds(timer.Interval);
            }
            else
            {
                timer.Invalidate();
            }
            timer.Block(timer);
        }

        // A handler's exception is told and the loop goes on.
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine($"error: {e.Message}");
                Console.Error.WriteLine(e);
            }
        }
    }
}
