/*
 * One selectable user answer, which either adds a recommend request or redirects the conversation
 * to a new path, plus the texts spoken when it is chosen.
 */
using BarBack.Common.Interface;
using BarBack.Domain.Laboratory.Recommend;
using System.Collections.Generic;
using System.Linq;

namespace BarBack.Domain.Laboratory.Conversation.Director
{
    public class ConversationResponse : IConversationItem
    {
        #region Properties
        public string Text { get; set; }
        public IEnumerable<string> DecisionTexts { private get; set; }
        public IEnumerable<string> ReactionTexts { private get; set; }

        public RecommendRequest Request { get; set; }

        public List<IConversationPart> Path { get; set; }

        /// <summary>
        /// With no Request, the response is neutral only when Path is also null. With a Request, it
        /// is neutral when the request has no value, whatever Path holds.
        /// </summary>
        public bool IsNeutralResponse => !(Request?.HasValue ?? Path != null);
        #endregion

        #region Initialization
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
        #endregion

        public List<ConversationSpeech> GetDecisionSpeeches()
        {
            if(DecisionTexts == null)
            {
                // Falls back to the button text and stores it, so later calls reuse the same
                // texts.
                DecisionTexts = new List<string>{Text};
            }

            return DecisionTexts.Select(x => new ConversationSpeech(ConversationSpeaker.User, x)).ToList();
        }

        public List<ConversationSpeech> GetReactionSpeeches()
        {
            if(ReactionTexts == null)
            {
                // No reaction texts gives an empty list, so the bar back says nothing.
                return new List<ConversationSpeech>();
            }

            return ReactionTexts.Select(x => new ConversationSpeech(ConversationSpeaker.BarBack, x)).ToList();
        }
    }
}
