/*
 * Holds one question from the bar back: its lines of text, the responses the user may pick, and
 * how many responses must remain for it to be shown. The director checks HasEnoughResponsesToPost
 * on the pruned copy.
 */
using System.Collections.Generic;
using System.Linq;

namespace BarBack.Domain.Laboratory.Conversation.Director
{
    public class ConversationPrompt: IConversationPart
    {
        #region Properties
        //Common
        public IEnumerable<string> PromptTexts { get; private set; }
        /// <summary>
        /// Builds a new list on every access, with one bar back speech per prompt line.
        /// </summary>
        public List<ConversationSpeech> BarBackSpeeches => PromptTexts.Select(x => new ConversationSpeech(ConversationSpeaker.BarBack, x)).ToList();
        public List<ConversationResponse> UserResponses { get; private set; }
        public int ResponseMinimumToPost { get; set; }
        public bool HasEnoughResponsesToPost => UserResponses.Count >= ResponseMinimumToPost;
        #endregion

        #region Initialization
        public ConversationPrompt(string promptText, List<ConversationResponse> userResponses): this(new List<string>{promptText}, userResponses)
        {}

        public ConversationPrompt(IEnumerable<string> promptTexts, List<ConversationResponse> userResponses)
        {
            ResponseMinimumToPost = RESPONSE_MIN_COUNT_DEFAULT;

            PromptTexts = promptTexts;
            UserResponses = userResponses;
        }

        /// <summary>
        /// A prompt needs at least three surviving responses unless ResponseMinimumToPost is
        /// changed.
        /// </summary>
        private static int RESPONSE_MIN_COUNT_DEFAULT = 3;
        #endregion
    }
}
