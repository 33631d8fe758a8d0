/*
 * Holds one spoken line with its speaker. It is both a conversation item and a part that can be
 * queued in a director's flow.
 */
using BarBack.Page.Conversation;

namespace BarBack.Laboratory.Conversation.Director
{
    public class ConversationSpeech : IConversationItem, IConversationPart
    {
        public ConversationSpeaker Speaker { get; private set; }
        public string Text { get; private set; }
        public bool IsForNavigation { get; private set; }

        public ConversationSpeech(ConversationSpeaker speaker, string speech, bool isForNav = false)
        {
            Speaker = speaker;
            Text = speech;
            IsForNavigation = isForNav;
        }
    }
}
