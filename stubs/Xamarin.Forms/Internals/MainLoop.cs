// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): the main (UI) thread's loop that Device posts onto; the host runs it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Internals
{
    /// <summary>
    /// The main thread's work queue. The thread that first calls Install, RunPending or RunUntil becomes the main
    /// thread and gets a SynchronizationContext that posts here, so awaits started on it come back to it.
    /// An exception thrown by posted work comes out of RunPending/RunUntil, as it would crash the app.
    /// </summary>
    public static class MainLoop
    {
        static readonly BlockingCollection<Action> s_Queue = new BlockingCollection<Action>(new ConcurrentQueue<Action>());
        static Thread s_MainThread;

        public static Thread MainThread => s_MainThread;

        public static bool IsMainThread => s_MainThread == null || Thread.CurrentThread == s_MainThread;

        /// <summary>Number of work items waiting.</summary>
        public static int PendingCount => s_Queue.Count;

        /// <summary>Makes the calling thread the main thread and installs the loop's SynchronizationContext on it
        /// (RunPending and RunUntil do it too).</summary>
        public static void Install()
        {
            s_MainThread = Thread.CurrentThread;
            if (!(SynchronizationContext.Current is MainLoopSynchronizationContext))
            {
                SynchronizationContext.SetSynchronizationContext(new MainLoopSynchronizationContext());
            }
        }

        public static void Post(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            s_Queue.Add(action);
        }

        /// <summary>Drops the work still queued (a test starting afresh); returns how many items were dropped.</summary>
        public static int Clear()
        {
            int count = 0;
            while (s_Queue.TryTake(out Action _))
            {
                count++;
            }
            return count;
        }

        /// <summary>Runs the action now when on the main thread (or no main thread yet), else posts it.</summary>
        public static void RunOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
            }
            else
            {
                Post(action);
            }
        }

        /// <summary>Runs everything queued, including work the queued work posts; returns how many items ran.</summary>
        public static int RunPending()
        {
            EnsureMainThread();
            int count = 0;
            while (s_Queue.TryTake(out Action action))
            {
                action();
                count++;
            }
            return count;
        }

        /// <summary>Runs the loop until done() is true (checked between items) or the timeout passes; returns done().</summary>
        public static bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            EnsureMainThread();
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                TimeSpan left = timeout - watch.Elapsed;
                if (left <= TimeSpan.Zero)
                {
                    return done();
                }
                if (s_Queue.TryTake(out Action action, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50)))
                {
                    action();
                }
            }
            return true;
        }

        /// <summary>Runs the loop until the queue stays empty for the given quiet time, or the timeout passes.</summary>
        public static bool RunUntilIdle(TimeSpan quiet, TimeSpan timeout)
        {
            EnsureMainThread();
            Stopwatch watch = Stopwatch.StartNew();
            Stopwatch idle = Stopwatch.StartNew();
            while (watch.Elapsed < timeout)
            {
                if (s_Queue.TryTake(out Action action, TimeSpan.FromMilliseconds(10)))
                {
                    action();
                    idle.Restart();
                }
                else if (idle.Elapsed >= quiet)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The thread that runs the loop is the main thread (a test runner may run each test on another thread).</summary>
        static void EnsureMainThread()
        {
            if (s_MainThread != Thread.CurrentThread || !(SynchronizationContext.Current is MainLoopSynchronizationContext))
            {
                Install();
            }
        }

        sealed class MainLoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainLoop.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    MainLoop.Post(() =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = e; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                    if (error != null)
                    {
                        throw error;
                    }
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action(item);
            }
        }
    }

    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    /// <summary>The names x:Name gives inside one XAML root; the XAML loader registers them.</summary>
    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached(
            "NameScope", typeof(INameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> m_Names = new Dictionary<string, object>();

        public object FindByName(string name)
        {
            return m_Names.TryGetValue(name, out object value) ? value : null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (m_Names.ContainsKey(name))
            {
                throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
            }
            m_Names[name] = scopedElement;
        }

        public void UnregisterName(string name)
        {
            m_Names.Remove(name);
        }

        public static INameScope GetNameScope(BindableObject bindable)
        {
            return (INameScope)bindable.GetValue(NameScopeProperty);
        }

        public static void SetNameScope(BindableObject bindable, INameScope value)
        {
            bindable.SetValue(NameScopeProperty, value);
        }
    }
}
