// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Device (platform names, main-thread invoke), Command, DependencyService.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public enum TargetIdiom
    {
        Unsupported,
        Phone,
        Tablet,
        Desktop,
        TV,
        Watch,
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";

        /// <summary>The platform the app runs on: this stand-in plays an Android device.</summary>
        public static string RuntimePlatform { get; set; } = Android;

        /// <summary>
        /// Phone here unless a caller assigns another value; Xamarin.Forms sets the idiom from the
        /// device the app runs on.
        /// </summary>
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

        public static bool IsInvokeRequired => !MainLoop.IsMainThread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            MainLoop.Post(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync(new Func<object>(() =>
            {
                action();
                return null;
            }));
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (!IsInvokeRequired)
            {
                try
                {
                    return Task.FromResult(func());
                }
                catch (Exception e)
                {
                    return Task.FromException<T>(e);
                }
            }
            var source = new TaskCompletionSource<T>();
            MainLoop.Post(() =>
            {
                try
                {
                    source.SetResult(func());
                }
                catch (Exception e)
                {
                    source.SetException(e);
                }
            });
            return source.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            return InvokeOnMainThreadAsync<object>(async () =>
            {
                await funcTask().ConfigureAwait(false);
                return null;
            });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (!IsInvokeRequired)
            {
                try
                {
                    return funcTask();
                }
                catch (Exception e)
                {
                    return Task.FromException<T>(e);
                }
            }
            var source = new TaskCompletionSource<T>();
            MainLoop.Post(async () =>
            {
                try
                {
                    source.SetResult(await funcTask());
                }
                catch (Exception e)
                {
                    source.SetException(e);
                }
            });
            return source.Task;
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var timer = new System.Threading.Timer(_ => { });
            timer = new System.Threading.Timer(_ => MainLoop.Post(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> m_Execute;
        readonly Func<object, bool> m_CanExecute;

        public event EventHandler CanExecuteChanged;

        public Command(Action execute)
            : this(o => execute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }

        public Command(Action<object> execute)
        {
            m_Execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action execute, Func<bool> canExecute)
            : this(o => execute(), o => canExecute())
        {
        }

        public Command(Action<object> execute, Func<object, bool> canExecute)
            : this(execute)
        {
            m_CanExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            m_Execute(parameter);
        }

        public void ChangeCanExecute()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public sealed class Command<T> : Command
    {
        /// <summary>
        /// This stub casts straight to T, so a parameter of another type throws, and a null execute
        /// is only noticed when Execute runs. Xamarin.Forms throws ArgumentNullException for a null
        /// execute at construction, skips execution for an invalid parameter and reports that it
        /// cannot execute.
        /// </summary>
        public Command(Action<T> execute)
            : base(o => execute((T)o))
        {
        }

        public Command(Action<T> execute, Func<T, bool> canExecute)
            : base(o => execute((T)o), o => canExecute((T)o))
        {
        }
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance,
    }

    /// <summary>Platform services the head registers and the app fetches by interface.</summary>
    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> s_Types = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> s_Instances = new Dictionary<Type, object>();
        static readonly object s_Lock = new object();

        public static void Register<T>() where T : class
        {
            Register<T, T>();
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (s_Lock)
            {
                s_Types[typeof(T)] = typeof(TImpl);
                s_Instances.Remove(typeof(T));
            }
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (s_Lock)
            {
                s_Types[typeof(T)] = instance.GetType();
                s_Instances[typeof(T)] = instance;
            }
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (s_Lock)
            {
                if (!s_Types.TryGetValue(typeof(T), out Type type))
                {
                    // Like Forms, an implementation registered under its own type serves the interfaces it implements.
                    foreach (KeyValuePair<Type, Type> pair in s_Types)
                    {
                        if (typeof(T).IsAssignableFrom(pair.Value))
                        {
                            type = pair.Value;
                            break;
                        }
                    }
                    if (type == null)
                    {
                        return null;
                    }
                }
                if (fetchTarget == DependencyFetchTarget.NewInstance)
                {
                    return (T)Activator.CreateInstance(type);
                }
                if (!s_Instances.TryGetValue(typeof(T), out object instance))
                {
                    instance = Activator.CreateInstance(type);
                    s_Instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }
    }
}
