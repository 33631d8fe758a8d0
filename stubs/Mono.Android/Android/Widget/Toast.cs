// Stand-in for Mono.Android: Android.Widget.Toast and ToastLength.
using System.Collections.Generic;

using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// A short message shown over the app. Shown toasts are kept, newest last, for the host to read off the screen.
    /// </summary>
    public class Toast
    {
        #region Fields

        private static readonly object m_Lock = new object();
        private static readonly List<Toast> m_Shown = new List<Toast>();

        #endregion

        #region Properties

        public string Text { get; private set; }

        public ToastLength Duration { get; private set; }

        /// <summary>
        /// The toasts shown so far.
        /// </summary>
        public static IReadOnlyList<Toast> Shown
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Shown.ToArray();
                }
            }
        }

        #endregion

        #region Methods

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast { Text = text, Duration = duration };
        }

        public void Show()
        {
            lock (m_Lock)
            {
                m_Shown.Add(this);
            }
        }

        #endregion
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }
}
