namespace BarBack.Page.Conversation
{
    /// <summary>
    /// Gets a string like "Do I have ginger?"
    /// </summary>
    public interface IConversationItem
    {
        /// <summary>
        /// Only member; implementers supply the text read-only.
        /// </summary>
        string Text { get; }
    }
}
