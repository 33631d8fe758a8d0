/*
 * Describes one answer the user can pick. It holds the button text, an optional recommendation
 * request and an optional path of parts that follows it. It also supplies speech lines for the
 * choice and for the reply.
 */
using System.Collections.Generic;
using System.Linq;

using BarBack.Laboratory.Recommend;
using BarBack.Page.Conversation;

namespace BarBack.Laboratory.Conversation.Director
{
    public class ConversationResponse : IConversationItem
    {
        public string Text { get; set; }
        /// <summary>
        /// These are write-only from outside and are read through GetDecisionSpeeches and
        /// GetReactionSpeeches.
        /// </summary>
        public IEnumerable<string> DecisionTexts { private get; set; }
        public IEnumerable<string> ReactionTexts { private get; set; }

        public RecommendRequest Request { get; set; }
        public List<IConversationPart> Path { get; set; }

        /// <summary>
        /// With no request, an answer is neutral only if it also has no path. With a request, it is
        /// neutral when that request has no value.
        /// </summary>
        public bool IsNeutralResponse => Request == null ? Path == null : !Request.HasValue;

        public ConversationResponse(string buttonText, RecommendRequest request)
        {
            Text = buttonText;
            Request = request;
        }

        public ConversationResponse(string buttonText, List<IConversationPart> path)
        {
            Text = buttonText;
            Path = path;
        }

        /// <summary>
        /// When no decision texts were set, the button text is stored as the single decision text,
        /// so the user is shown saying the button label.
        /// </summary>
        public List<ConversationSpeech> GetDecisionSpeeches()
        {
            if (DecisionTexts == null)
            {
                DecisionTexts = new string[] { Text };
            }

            return DecisionTexts.Select(x => new ConversationSpeech(ConversationSpeaker.User, x)).ToList();
        }

        public List<ConversationSpeech> GetReactionSpeeches()
        {
            if (ReactionTexts == null)
            {
                return new List<ConversationSpeech>();
            }
            return ReactionTexts.Select(x => new ConversationSpeech(ConversationSpeaker.BarBack, x)).ToList();
        }
    }
}
