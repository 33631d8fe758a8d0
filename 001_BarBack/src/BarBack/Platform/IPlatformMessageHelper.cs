namespace BarBack.Platform
{
    /// <summary>
    /// Provides a platform-dependent way to show a message 
    /// </summary>
    public interface IPlatformMessageHelper
    {
        /// <summary>
        /// Both return void, so callers cannot wait for the message to close.
        /// </summary>
        void LongMessage(string message);
        void ShortMessage(string message);
    }
}
