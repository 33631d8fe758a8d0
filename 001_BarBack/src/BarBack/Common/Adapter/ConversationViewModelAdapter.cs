/*
 * Turns conversation responses and speeches into ConversationItemViewModel objects, one per item,
 * keeping list order.
 */
using System.Collections.Generic;
using System.Linq;

using BarBack.Laboratory.Conversation.Director;
using BarBack.Page.Conversation;

namespace BarBack.Common.Adapter
{
    /// <summary>
    /// Makes the chat bubbles of Ask the BarBack
    /// </summary>
    public static class ConversationViewModelAdapter
    {
        public static ConversationItemViewModel ToViewModel(ConversationResponse response)
        {
            return new ConversationItemViewModel(response);
        }

        public static List<ConversationItemViewModel> ToViewModel(List<ConversationSpeech> speeches)
        {
            // Select throws ArgumentNullException on a null list; an empty list gives an empty
            // result.
            return speeches.Select(x => new ConversationItemViewModel(x)).ToList();
        }
    }
}
