/*
 * Tells who spoke a conversation line: the BarBack or the user.
 */
namespace BarBack.Laboratory.Conversation
{
    public enum ConversationSpeaker
    {
        BarBack,
        User
    }

}
