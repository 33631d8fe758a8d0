/*
 * Forwards short and long messages to the platform's IPlatformMessageHelper, which is looked up
 * through Xamarin.Forms DependencyService on every call.
 */
using BarBack.Platform;
using Xamarin.Forms;

namespace BarBack.Utility
{
    public static class MessageUtility
    {
        private static IPlatformMessageHelper MessageHelper => DependencyService.Get<IPlatformMessageHelper>();

        public static void ShortMessage(string message)
        {
            MessageUtility.MessageHelper.ShortMessage(message);
        }

        public static void LongMessage(string message)
        {
            MessageUtility.MessageHelper.LongMessage(message);
        }
    }
    
}
