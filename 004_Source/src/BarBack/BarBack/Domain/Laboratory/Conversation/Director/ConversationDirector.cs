/*
 * Drives a scripted conversation that narrows a drink collection. Parts are popped from the front
 * of Flow, and each prompt is rebuilt with only the responses still worth offering before it is
 * shown. When the user picks a response, its request is merged into the accumulated
 * RecommendRequest, and its Path, if non-empty, replaces the remaining Flow. Pruning tests each
 * response by combining the accumulated filter with the response's own filter and counting the
 * drinks that survive.
 */
using BarBack.Domain.Drink;
using BarBack.Domain.Drink.Filter;
using BarBack.Domain.Laboratory.Recommend;
using System.Collections.Generic;

namespace BarBack.Domain.Laboratory.Conversation.Director
{
    public class ConversationDirector
    {
        /// <summary>
        /// Unfiltered starting set; pruning filters from this each time, not from an earlier
        /// narrowed result.
        /// </summary>
        private DrinkCollection DrinkCollection { get; set; }

        public List<IConversationPart> Flow { get; set; }

        public RecommendRequest RecommendRequest { get; private set; }

        public ConversationDirector(DrinkCollection startingCollection)
        {
            DrinkCollection = startingCollection;
            RecommendRequest = new RecommendRequest();
        }

        public bool TryPopNextPart(out IConversationPart nextPart)
        {
            nextPart = null;
            // Loops so that a prompt pruned below its response minimum is discarded and the next
            // part is tried; returns false once Flow is null or empty.
            while(Flow != null && Flow.Count > 0 && nextPart == null)
            {
                var part = Flow[0];
                // The part is removed before validation, so a rejected prompt is gone for good.
                Flow.RemoveAt(0);

                if(part is ConversationPrompt prompt)
                {
                    if(PrunePromptAndValidate(prompt, out var prunedPrompt))
                    {
                        nextPart = prunedPrompt;
                    }
                }
                else
                {
                    nextPart = part;
                }
            }

            return nextPart != null;
        }

        public void OnResponseSelected(ConversationResponse response)
        {
            if(response.Request?.HasValue ?? false)
            {
                RecommendRequest.Add(response.Request);
            }

            if(response.Path != null && response.Path.Count > 0)
            {
                // Flow now refers to the response's own list, so later pops also remove items from
                // response.Path. A null or empty Path lets the current Flow continue.
                Flow = response.Path;
            }
        }

        public bool PrunePromptAndValidate(ConversationPrompt prompt, out ConversationPrompt prunedPrompt)
        {
            prunedPrompt = null;
            if(prompt == null)
            {
                return false;
            }

            prunedPrompt = PruneResponses(prompt);

            return prunedPrompt.HasEnoughResponsesToPost;
        }

        public ConversationPrompt PruneResponses(ConversationPrompt prompt)
        {
            if(prompt == null)
            {
                return null;
            }

            var prunedUserResponses = new List<ConversationResponse>();
            foreach(var response in prompt.UserResponses)
            {
                var requestPath = response.Request;
                bool add = false;

                //Always add neutral responses
                if(response.IsNeutralResponse || requestPath == null)
                {
                    add = true;
                }
                else if(RecommendRequest == null || !requestPath.Intersects(RecommendRequest))
                {
                    //If the request path is not nil, then test to see if this branch will keep the counts above the threshold
                    if(requestPath.Filter != null)
                    {
                        var testFilter = new DrinkFilter(RecommendRequest?.Filter);
                        testFilter.AddFilter(requestPath.Filter);
                        var resultCollection = testFilter.Filter(DrinkCollection);

                        // Example: if the accumulated filter plus this branch leaves 7 drinks, the
                        // response is removed; 8 or more keeps it.
                        add = resultCollection.Count >= POST_PRUNE_DRINK_MIN_COUNT;
                    }
                    else
                    {
                        //If the filter is nil, then that means we're just wanting based on sorting
                        add = true;
                    }
                }

                if(add)
                {
                    prunedUserResponses.Add(response);
                }
            }

            // Returns a fresh prompt, leaving the input's response list untouched, and carries
            // over its response minimum.
            return new ConversationPrompt(prompt.PromptTexts, prunedUserResponses) { ResponseMinimumToPost = prompt.ResponseMinimumToPost };
        }

        private static int POST_PRUNE_DRINK_MIN_COUNT = 8;
    }
}
