// Stand-in for Xamarin.Essentials (package Xamarin.Essentials): Launcher.
// No browser or store here: it records the URIs it was asked to open.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        private static readonly List<Uri> m_OpenedUris = new List<Uri>();

        /// <summary>
        /// The URIs the app asked to open, oldest first.
        /// </summary>
        public static IReadOnlyList<Uri> OpenedUris => m_OpenedUris;

        public static Task<bool> CanOpenAsync(Uri uri) =>
            Task.FromResult(uri != null && uri.IsAbsoluteUri);

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            m_OpenedUris.Add(uri);
            return Task.CompletedTask;
        }
    }
}
