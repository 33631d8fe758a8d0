/*
 * Identifies who spoke a conversation line: BarBack or the user.
 */
namespace BarBack.Domain.Laboratory.Conversation
{
    public enum ConversationSpeaker
    {
        BarBack,
        User
    }
}
