namespace BarBack.Laboratory.Conversation.Director
{
    /// <summary>
    /// A part of a conversation's script: something the BarBack says (<see cref="ConversationSpeech"/>)
    /// or a prompt the user answers (<see cref="ConversationPrompt"/>)
    /// </summary>
    public interface IConversationPart
    {
    }
}
