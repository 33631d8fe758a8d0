// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Application (Current, MainPage, Resources, themes, the start/sleep/resume calls of the platform).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class AppThemeChangedEventArgs : EventArgs
    {
        public OSAppTheme RequestedTheme { get; }

        public AppThemeChangedEventArgs(OSAppTheme appTheme)
        {
            RequestedTheme = appTheme;
        }
    }

    public class Application : Element
    {
        static Application s_Current;
        static OSAppTheme s_PlatformTheme = OSAppTheme.Light;

        Page m_MainPage;
        ResourceDictionary m_Resources;
        OSAppTheme m_UserAppTheme = OSAppTheme.Unspecified;
        bool m_IsRunning;

        /// <summary>Raised when the theme bindings must take the other theme's values.</summary>
        internal static event EventHandler ThemeChanged;

        public Application()
        {
            Current = this;
        }

        public static Application Current
        {
            get { return s_Current; }
            set { s_Current = value; }
        }

        /// <summary>The device's theme (the platform sets it; Light unless told otherwise).</summary>
        public static OSAppTheme PlatformTheme
        {
            get { return s_PlatformTheme; }
            set
            {
                if (s_PlatformTheme == value)
                {
                    return;
                }
                s_PlatformTheme = value;
                s_Current?.OnThemeChanged();
            }
        }

        public Page MainPage
        {
            get { return m_MainPage; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                if (m_MainPage == value)
                {
                    return;
                }
                Page old = m_MainPage;
                if (m_IsRunning)
                {
                    old?.SendDisappearing();
                }
                RemoveLogicalChild(old);
                m_MainPage = value;
                AddLogicalChild(value);
                OnPropertyChanged(nameof(MainPage));
                if (m_IsRunning)
                {
                    value.SendAppearing();
                }
            }
        }

        public ResourceDictionary Resources
        {
            get { return m_Resources ?? (m_Resources = new ResourceDictionary()); }
            set { m_Resources = value; }
        }

        internal override ResourceDictionary OwnResources => m_Resources;

        /// <summary>
        /// Properties lives only in memory in this stub and starts empty. Xamarin.Forms loads this
        /// dictionary from the app's storage and saves it when the app goes to sleep.
        /// </summary>
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public OSAppTheme UserAppTheme
        {
            get { return m_UserAppTheme; }
            set
            {
                if (m_UserAppTheme == value)
                {
                    return;
                }
                OSAppTheme before = RequestedTheme;
                m_UserAppTheme = value;
                OnPropertyChanged(nameof(UserAppTheme));
                if (before != RequestedTheme)
                {
                    OnThemeChanged();
                }
            }
        }

        public OSAppTheme RequestedTheme => m_UserAppTheme != OSAppTheme.Unspecified ? m_UserAppTheme : s_PlatformTheme;

        public event EventHandler<AppThemeChangedEventArgs> RequestedThemeChanged;

        void OnThemeChanged()
        {
            RequestedThemeChanged?.Invoke(this, new AppThemeChangedEventArgs(RequestedTheme));
            ThemeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>True after SendStart/SendResume and before SendSleep.</summary>
        public bool IsRunning => m_IsRunning;

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        /// <summary>The platform starts the app: OnStart, then the main page appears.</summary>
        public void SendStart()
        {
            OnStart();
            m_IsRunning = true;
            m_MainPage?.SendAppearing();
        }

        /// <summary>The app goes to the background.</summary>
        public void SendSleep()
        {
            OnSleep();
            m_IsRunning = false;
        }

        /// <summary>The app comes back to the foreground.</summary>
        public void SendResume()
        {
            m_IsRunning = true;
            OnResume();
        }
    }
}
