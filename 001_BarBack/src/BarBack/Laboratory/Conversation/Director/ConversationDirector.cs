/*
 * Runs a scripted conversation. A queue of parts is handed out one at a time, and the chosen
 * answers build up a RecommendRequest. Each prompt is pruned before it is shown. Answers whose
 * request overlaps what was already asked for are dropped. So are answers whose filter would leave
 * too few drinks in the starting collection. A caller sets Flow, calls TryPopNextPart for each
 * part, and passes the chosen answer to OnResponseSelected, which may replace the rest of the
 * queue.
 */
using System.Collections.Generic;

using BarBack.Laboratory.Recommend;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;

namespace BarBack.Laboratory.Conversation.Director
{
    public class ConversationDirector
    {
        /// <summary>
        /// An answer with a filter survives pruning only if the current filter plus its own still
        /// leaves at least this many drinks.
        /// </summary>
        private static int POST_PRUNE_DRINK_MIN_COUNT = 8;
        private DrinkCollection DrinkCollection { get; set; }

        /// <summary>
        /// Consumed from the front by TryPopNextPart, which removes each part as it goes.
        /// </summary>
        public List<IConversationPart> Flow { get; set; }
        public RecommendRequest RecommendRequest { get; private set; }

        public ConversationDirector(DrinkCollection startingCollection)
        {
            DrinkCollection = startingCollection;
            RecommendRequest = new RecommendRequest();
        }

        /// <summary>
        /// Pops parts until one can be shown. A non-prompt part comes back as it is, and a prompt
        /// comes back pruned. A prompt whose pruned answers fall below its minimum is dropped and
        /// the next part is tried. Returns false, with nextPart null, once Flow is empty or null.
        /// </summary>
        public bool TryPopNextPart(out IConversationPart nextPart)
        {
            nextPart = null;
            if (Flow == null || Flow.Count == 0)
            {
                return false;
            }

            while (nextPart == null && Flow.Count > 0)
            {
                IConversationPart next = Flow[0];
                Flow.RemoveAt(0);

                if (next is ConversationPrompt prompt)
                {
                    if (PrunePromptAndValidate(prompt, out ConversationPrompt prunedPrompt))
                    {
                        nextPart = prunedPrompt;
                    }
                }
                else
                {
                    nextPart = next;
                }
            }
            return nextPart != null;
        }

        /// <summary>
        /// A request is merged only when it has a value. A non-empty path replaces Flow, so any
        /// parts still queued are discarded. The response's own list becomes the queue, and later
        /// pops remove items from that list.
        /// </summary>
        public void OnResponseSelected(ConversationResponse response)
        {
            if (response.Request?.HasValue ?? false)
            {
                RecommendRequest.Add(response.Request);
            }

            if (response.Path != null && response.Path.Count > 0)
            {
                Flow = response.Path;
            }
        }

        /// <summary>
        /// Returns false for a null prompt, or when pruning leaves fewer answers than the prompt's
        /// ResponseMinimumToPost. In that second case prunedPrompt is still set.
        /// </summary>
        public bool PrunePromptAndValidate(ConversationPrompt prompt, out ConversationPrompt prunedPrompt)
        {
            prunedPrompt = null;
            if (prompt == null)
            {
                return false;
            }

            prunedPrompt = PruneResponses(prompt);
            return prunedPrompt.HasEnoughResponsesToPost;
        }

        /// <summary>
        /// Builds a new prompt and leaves the given one unchanged, copying its minimum response
        /// count.
        /// </summary>
        public ConversationPrompt PruneResponses(ConversationPrompt prompt)
        {
            if (prompt == null)
            {
                return null;
            }

            List<ConversationResponse> userResponses = new List<ConversationResponse>();
            foreach (ConversationResponse response in prompt.UserResponses)
            {
                RecommendRequest request = response.Request;

                bool addResponse = false;
                // Add the response if it's neutral or it can further refine the request
                if (response.IsNeutralResponse || request == null)
                {
                    addResponse = true;
                }
                else if (RecommendRequest == null || !request.Intersects(RecommendRequest))
                {
                    if (request.Filter != null)
                    {
                        // The trial filter starts from the current request's filter, adds this
                        // answer's filter, and runs against the starting collection.
                        DrinkFilter areResponsesValid = new DrinkFilter(RecommendRequest?.Filter);
                        areResponsesValid.AddFilter(request.Filter);
                        DrinkCollection temporaryCollection = areResponsesValid.Filter(DrinkCollection);

                        // If the subsequent pool of drinks is sufficiently large, continue as is;
                        // else, remove the response
                        if (temporaryCollection.Count >= POST_PRUNE_DRINK_MIN_COUNT)
                        {
                            addResponse = true;
                        }
                    }
                    // No filter/non-added attribute...continue as is; include response
                    else
                    {
                        addResponse = true;
                    }
                }

                if (addResponse)
                {
                    userResponses.Add(response);
                }
            }
            return new ConversationPrompt(prompt.PromptTexts, userResponses) { ResponseMinimumToPost = prompt.ResponseMinimumToPost };
        }
    }
}
