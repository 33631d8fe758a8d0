// Stand-in for Xamarin.Essentials (package Xamarin.Essentials): Clipboard, kept in memory for the process.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        /// <summary>
        /// The text last put on the clipboard (null when nothing was).
        /// </summary>
        public static string Text { get; private set; }

        public static Task SetTextAsync(string text)
        {
            // Held in process memory only; unlike the device clipboard, other apps never see it
            // and it is lost on exit.
            Text = text;
            return Task.CompletedTask;
        }
    }
}
