/*
 * One spoken line tagged with its speaker, usable both as a displayed item and as a part queued in
 * a director's flow; isForNav defaults to false.
 */
using BarBack.Common.Interface;

namespace BarBack.Domain.Laboratory.Conversation.Director
{
    public class ConversationSpeech: IConversationItem, IConversationPart
    {
        #region Properties
        public ConversationSpeaker Speaker { get; private set; }
        public string Text { get; private set; }
        public bool IsForNavigation { get; private set; }
        #endregion

        #region Initialization
        public ConversationSpeech(ConversationSpeaker speaker, string speech, bool isForNav = false)
        {
            Speaker = speaker;
            Text = speech;
            IsForNavigation = isForNav;
        }
        #endregion
    }
}
