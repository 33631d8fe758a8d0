/*
 * Builds the parts of the Ask the BarBack conversation from fixed text lists, and picks the
 * wording with ArrayListUtility.SelectRandomFromList each time a part is built. The welcome and
 * prerequisites are plain BarBack speeches. The path prompt offers three responses, each carrying
 * a complete list of prompts that ends with a closing line and a results bubble. Flavor answers
 * send a ScoreSet. Spirit, type and temperature answers send a DrinkFilter built from tags looked
 * up in the BarBack flyweight, and such an answer is left off its prompt when its tags find
 * nothing. Neutral answers send no request.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Drink.Filter;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Score;
using BarBack.Laboratory.Conversation.Director;
using BarBack.Laboratory.Recommend;
using BarBack.Utility;

namespace BarBack.Laboratory.Conversation
{
    /// <summary>
    /// The script of "Ask the BarBack": what the BarBack says, what it asks and the answers the user can give.
    /// Answers carry a <see cref="RecommendRequest"/> (a flavor <see cref="ScoreSet"/> and/or a <see cref="DrinkFilter"/>)
    /// or a path (the rest of the conversation). The <see cref="ConversationDirector"/> prunes answers that would leave
    /// too few drinks and skips prompts left with too few answers.
    /// </summary>
    public static class ConversationLaboratory
    {
        // flavor scores of an answer, on the normalized scale
        private static float SCORE_STRONG = 8f;
        /// <summary>
        /// SCORE_STRONG marks the main flavor of an answer. SCORE_MEDIUM marks the lesser flavor of
        /// a mood, or both flavors of "A bit of both".
        /// </summary>
        private static float SCORE_MEDIUM = 5f;

        // strength answers, in proof
        private static float PROOF_LIGHT = 20f;
        /// <summary>
        /// These go out as the TAG_PROOF value of a flavor ScoreSet, not as a strength range on a
        /// DrinkFilter.
        /// </summary>
        private static float PROOF_MEDIUM = 40f;
        private static float PROOF_STRONG = 60f;

        #region Public

        public static IEnumerable<IConversationPart> GetConversationWelcome()
        {
            // Five fixed greetings; at most one time-of-day greeting is added before the random
            // pick.
            List<string> greetings = new List<string>
            {
                "Hey there!",
                "Welcome to the bar!",
                "Pull up a stool.",
                "What can I get you?",
                "Well, look who it is!"
            };

            // Now is read once so the three checks see the same time; when none of them holds,
            // only the fixed greetings remain.
            DateTime now = DateTime.Now;
            if (DateUtility.IsMorning(now))
            {
                greetings.Add("Good morning! I won't judge.");
            }
            else if (DateUtility.IsAfternoon(now))
            {
                greetings.Add("Good afternoon! Happy hour is close enough.");
            }
            else if (DateUtility.IsEvening(now))
            {
                greetings.Add("Good evening! Let's fill your cup.");
            }

            // Two speeches in order: a greeting, then an invitation to answer.
            return new List<IConversationPart>
            {
                BarBackSays(ArrayListUtility.SelectRandomFromList(greetings)),
                BarBackSays(ArrayListUtility.SelectRandomFromList(new List<string>
                {
                    "Tell me what you're in the mood for and I'll find you a drink.",
                    "Answer a few questions and I'll pour out some ideas.",
                    "A few quick questions and I'll know just what you need.",
                    "I'm a great listener. Especially about drinks."
                }))
            };
        }

        public static IEnumerable<IConversationPart> GetConversationPrerequisites()
        {
            return new List<IConversationPart>
            {
                BarBackSays(ArrayListUtility.SelectRandomFromList(new List<string>
                {
                    "I'll only pick from the recipes you own.",
                    "I'll stick to the recipes in your book.",
                    "Everything I suggest comes from your own recipe book."
                }))
            };
        }

        public static IConversationPart GetConversationPathPrompt()
        {
            // All three paths are built here, before the user picks one, so each call also runs
            // their flyweight lookups and random text picks.
            List<ConversationResponse> responses = new List<ConversationResponse>
            {
                new ConversationResponse("By spirit", GetSpiritPath())
                {
                    DecisionTexts = new[] { "Let's start with the spirit." },
                    ReactionTexts = new[] { "A purist. I like it." }
                },
                new ConversationResponse("By flavor", GetFlavorPath())
                {
                    DecisionTexts = new[] { "Let's talk flavor." },
                    ReactionTexts = new[] { "My favorite subject." }
                },
                new ConversationResponse("Surprise me", GetSurprisePath())
                {
                    DecisionTexts = new[] { "Surprise me!" },
                    ReactionTexts = new[] { "Feeling adventurous? Sip happens." }
                }
            };

            // The question is picked at random, while the three responses keep this order.
            return new ConversationPrompt(ArrayListUtility.SelectRandomFromList(new List<string>
            {
                "How do you want to pick tonight's drink?",
                "How should we find your drink?",
                "Where do we start?"
            }), responses);
        }

        #endregion

        #region Paths

        // Strength (proof) is asked last on every path: ScoreSet.Add halves a proof the added set doesn't have,
        // so a proof answer given before the flavor answers would shrink with each of them.

        // spirit family (hero), then the spirit itself (ingredient), then a flavor note
        private static List<IConversationPart> GetSpiritPath()
        {
            // Family and spirit answers both filter on ingredients, hero first and then the full
            // ingredient list. Strength, the closing and the results bubble end this path and the
            // other two.
            return new List<IConversationPart>
            {
                GetSpiritFamilyPrompt(),
                GetSpiritPrompt(),
                GetFlavorNotePrompt(),
                GetStrengthPrompt(),
                GetClosing(),
                GetResultsBubble()
            };
        }

        // sweet or sour, then a flavor note, then the temperature
        private static List<IConversationPart> GetFlavorPath()
        {
            // Taste and flavor-note answers send flavor ScoreSets, while the temperature answer
            // sends a DrinkFilter.
            return new List<IConversationPart>
            {
                GetTastePrompt(),
                GetFlavorNotePrompt(),
                GetTemperaturePrompt(),
                GetStrengthPrompt(),
                GetClosing(),
                GetResultsBubble()
            };
        }

        // a mood (flavors), then the kind of drink (type)
        private static List<IConversationPart> GetSurprisePath()
        {
            // The shortest path: a mood ScoreSet, then a type DrinkFilter, with no flavor-note
            // prompt.
            return new List<IConversationPart>
            {
                GetMoodPrompt(),
                GetDrinkTypePrompt(),
                GetStrengthPrompt(),
                GetClosing(),
                GetResultsBubble()
            };
        }

        #endregion

        #region Prompts

        private static ConversationPrompt GetStrengthPrompt()
        {
            // None of these is dropped here, since FlavorResponse and NeutralResponse never return
            // null.
            List<ConversationResponse> responses = new List<ConversationResponse>
            {
                FlavorResponse("Easy does it", new ScoreSet(ScoreSet.TAG_PROOF, PROOF_LIGHT), "Something light, please.", "Light and easy, coming right up."),
                FlavorResponse("Somewhere in between", new ScoreSet(ScoreSet.TAG_PROOF, PROOF_MEDIUM), "Not too strong, not too weak.", "The Goldilocks special."),
                FlavorResponse("Make it strong", new ScoreSet(ScoreSet.TAG_PROOF, PROOF_STRONG), "Make it strong.", "Say no more."),
                NeutralResponse("Doesn't matter", "Strength doesn't matter.")
            };

            return new ConversationPrompt("One last thing: how strong are we going?", responses);
        }

        private static ConversationPrompt GetSpiritFamilyPrompt()
        {
            // Built through AddResponse, so a family whose tags find no ingredient is left out,
            // and the prompt may end with "Either one" alone.
            List<ConversationResponse> responses = new List<ConversationResponse>();
            // A drink passes if any one of these spirits is a hero, per AddInclusiveHeroOr.
            AddResponse(responses, FilterResponse("Something clear", CreateHeroFilter(
                BarBackIngredient.TAG_VODKA,
                BarBackIngredient.TAG_GIN,
                BarBackIngredient.TAG_OLD_TOM_GIN,
                BarBackIngredient.TAG_LIGHT_RUM,
                BarBackIngredient.TAG_SILVER_TEQUILA,
                BarBackIngredient.TAG_CACHACA,
                BarBackIngredient.TAG_PISCO), "Something clear and crisp.", "Clean and crisp it is."));
            AddResponse(responses, FilterResponse("Something dark", CreateHeroFilter(
                BarBackIngredient.TAG_BOURBON,
                BarBackIngredient.TAG_RYE_WHISKEY,
                BarBackIngredient.TAG_SCOTCH,
                BarBackIngredient.TAG_IRISH_WHISKEY,
                BarBackIngredient.TAG_CANADIAN_WHISKEY,
                BarBackIngredient.TAG_TENNESSEE_WHISKEY,
                BarBackIngredient.TAG_GOLD_RUM,
                BarBackIngredient.TAG_DARK_RUM,
                BarBackIngredient.TAG_SPICED_RUM,
                BarBackIngredient.TAG_BRANDY,
                BarBackIngredient.TAG_COGNAC,
                BarBackIngredient.TAG_GOLD_TEQUILA,
                BarBackIngredient.TAG_MEZCAL), "Something dark and rich.", "Whiskey me away."));
            AddResponse(responses, NeutralResponse("Either one", "Clear or dark, either works."));

            return new ConversationPrompt("Pick your poison: clear spirits or dark spirits?", responses);
        }

        private static ConversationPrompt GetSpiritPrompt()
        {
            List<ConversationResponse> responses = new List<ConversationResponse>();
            // Each spirit is an ingredient filter over the IDs its single tag finds. The decision
            // text is null here, so only a reaction is set.
            AddResponse(responses, FilterResponse("Vodka", CreateIngredientFilter(BarBackIngredient.TAG_VODKA), null, "Vodka. A classic."));
            AddResponse(responses, FilterResponse("Gin", CreateIngredientFilter(BarBackIngredient.TAG_GIN), null, "Gin and bear it."));
            AddResponse(responses, FilterResponse("White rum", CreateIngredientFilter(BarBackIngredient.TAG_LIGHT_RUM), null, "Time flies when you're having rum."));
            AddResponse(responses, FilterResponse("Tequila", CreateIngredientFilter(BarBackIngredient.TAG_SILVER_TEQUILA), null, "One tequila, two tequila..."));
            AddResponse(responses, FilterResponse("Bourbon", CreateIngredientFilter(BarBackIngredient.TAG_BOURBON), null, "Bourbon. Smooth choice."));
            AddResponse(responses, FilterResponse("Scotch", CreateIngredientFilter(BarBackIngredient.TAG_SCOTCH), null, "Scotch. Very distinguished."));
            AddResponse(responses, FilterResponse("Gold rum", CreateIngredientFilter(BarBackIngredient.TAG_GOLD_RUM), null, "Yo ho ho."));
            AddResponse(responses, FilterResponse("Brandy", CreateIngredientFilter(BarBackIngredient.TAG_BRANDY), null, "Brandy. Fancy."));
            // The neutral answer is always added last, as NeutralResponse never returns null.
            AddResponse(responses, NeutralResponse("Any of them", "Any of them is fine."));

            return new ConversationPrompt("Any spirit in particular?", responses);
        }

        private static ConversationPrompt GetTastePrompt()
        {
            // "A bit of both" splits into two medium scores instead of one strong score.
            List<ConversationResponse> responses = new List<ConversationResponse>
            {
                FlavorResponse("Sweet", new ScoreSet(ScoreSet.TAG_SWEET, SCORE_STRONG), "Something sweet.", "Sweet it is."),
                FlavorResponse("Sour", new ScoreSet(ScoreSet.TAG_TART, SCORE_STRONG), "Something sour.", "When life gives you lemons..."),
                FlavorResponse("A bit of both", new ScoreSet(ScoreSet.TAG_SWEET, SCORE_MEDIUM, ScoreSet.TAG_TART, SCORE_MEDIUM), "A bit of both.", "Sweet and sour, perfectly balanced."),
                NeutralResponse("No preference", "Either is fine.")
            };

            return new ConversationPrompt("Are you feeling sweet or sour?", responses);
        }

        private static ConversationPrompt GetFlavorNotePrompt()
        {
            // This "Surprise me" is a neutral answer that sends no request, unlike the path of the
            // same label.
            List<ConversationResponse> responses = new List<ConversationResponse>
            {
                FlavorResponse("Fruity", new ScoreSet(ScoreSet.TAG_FRUIT, SCORE_STRONG), "Something fruity.", "Fruity, got it."),
                FlavorResponse("Citrusy", new ScoreSet(ScoreSet.TAG_CITRUS, SCORE_STRONG), "Something citrusy.", "A little zest never hurt."),
                FlavorResponse("Creamy", new ScoreSet(ScoreSet.TAG_CREAM, SCORE_STRONG), "Something creamy.", "Smooth and creamy. Dessert in a glass."),
                FlavorResponse("Herbal", new ScoreSet(ScoreSet.TAG_HERBAL, SCORE_STRONG), "Something herbal.", "Fresh from the garden."),
                FlavorResponse("Bitter", new ScoreSet(ScoreSet.TAG_BITTER, SCORE_STRONG), "Something bitter.", "Bitter is better."),
                NeutralResponse("Surprise me", "Surprise me.")
            };

            return new ConversationPrompt("Which of these sounds good?", responses);
        }

        private static ConversationPrompt GetTemperaturePrompt()
        {
            // Each temperature goes through AddResponse and drops out when its tag finds no model.
            List<ConversationResponse> responses = new List<ConversationResponse>();
            AddResponse(responses, FilterResponse("On the rocks", CreateTempFilter(BarBackDrinkTemp.TAG_ICED), "Over ice, please.", "Ice, ice, baby."));
            AddResponse(responses, FilterResponse("Chilled, no ice", CreateTempFilter(BarBackDrinkTemp.TAG_CHILLED), "Chilled, no ice.", "Straight up it is."));
            AddResponse(responses, FilterResponse("Frozen", CreateTempFilter(BarBackDrinkTemp.TAG_FROZEN), "Something frozen.", "Brain freeze incoming."));
            AddResponse(responses, FilterResponse("Warm", CreateTempFilter(BarBackDrinkTemp.TAG_WARM), "Something warm.", "Cozy choice."));
            AddResponse(responses, NeutralResponse("Doesn't matter", "Any temperature works."));

            return new ConversationPrompt("How do you like it served?", responses);
        }

        private static ConversationPrompt GetMoodPrompt()
        {
            // Each mood pairs a strong flavor with a medium one.
            List<ConversationResponse> responses = new List<ConversationResponse>
            {
                FlavorResponse("Celebrating", new ScoreSet(ScoreSet.TAG_FRUIT, SCORE_STRONG, ScoreSet.TAG_SWEET, SCORE_MEDIUM), "I'm celebrating!", "Raise a glass!"),
                FlavorResponse("Relaxing", new ScoreSet(ScoreSet.TAG_SMOOTH, SCORE_STRONG, ScoreSet.TAG_COMPLEX, SCORE_MEDIUM), "Just relaxing.", "Kick back. I've got this."),
                FlavorResponse("Cooling off", new ScoreSet(ScoreSet.TAG_CITRUS, SCORE_STRONG, ScoreSet.TAG_COOL, SCORE_MEDIUM), "I need to cool off.", "Something refreshing, then."),
                FlavorResponse("Warming up", new ScoreSet(ScoreSet.TAG_HEAT, SCORE_STRONG, ScoreSet.TAG_SMOKEY, SCORE_MEDIUM), "I need to warm up.", "Let's turn up the heat."),
                NeutralResponse("Just thirsty", "Just thirsty.")
            };

            return new ConversationPrompt("What's the occasion?", responses);
        }

        private static ConversationPrompt GetDrinkTypePrompt()
        {
            // Each drink kind groups several type tags into one type filter.
            List<ConversationResponse> responses = new List<ConversationResponse>();
            AddResponse(responses, FilterResponse("Tall and long", CreateTypeFilter(
                BarBackDrinkType.TAG_HIGHBALL,
                BarBackDrinkType.TAG_TALL), "Something tall.", "Long drinks for long nights."));
            AddResponse(responses, FilterResponse("Short and stiff", CreateTypeFilter(
                BarBackDrinkType.TAG_LOWBALL,
                BarBackDrinkType.TAG_MARTINI,
                BarBackDrinkType.TAG_COCKTAIL,
                BarBackDrinkType.TAG_MARGARITA), "Something short.", "Short and sweet. Well, maybe not sweet."));
            AddResponse(responses, FilterResponse("A round of shots", CreateTypeFilter(
                BarBackDrinkType.TAG_SHOT,
                BarBackDrinkType.TAG_SHOOTER), "Shots!", "Hit me with your best shot."));
            AddResponse(responses, NeutralResponse("Anything goes", "Anything goes."));

            return new ConversationPrompt("What kind of drink?", responses);
        }

        private static ConversationSpeech GetClosing()
        {
            // Spoken after the strength prompt on every path, just before the results bubble.
            return BarBackSays(ArrayListUtility.SelectRandomFromList(new List<string>
            {
                "I know what you need.",
                "I got just the thing.",
                "Let me see what I can do...",
                "Alright, give me a second to mix some ideas."
            }));
        }

        // the bubble that opens the results
        private static ConversationSpeech GetResultsBubble()
        {
            // Built directly rather than through BarBackSays so it can pass true as the third
            // argument.
            return new ConversationSpeech(ConversationSpeaker.BarBack, ArrayListUtility.SelectRandomFromList(new List<string>
            {
                "Tap here for your drinks!",
                "Tap here: BarBack recommends...",
                "Tap here and give these a try!"
            }), true);
        }

        #endregion

        #region Responses

        /// <summary>
        /// A plain BarBack line, used for the welcome, prerequisites and closing.
        /// </summary>
        private static ConversationSpeech BarBackSays(string text)
        {
            return new ConversationSpeech(ConversationSpeaker.BarBack, text);
        }

        private static ConversationResponse NeutralResponse(string buttonText, string decisionText)
        {
            // The cast picks the constructor that takes a RecommendRequest, since a bare null
            // would be ambiguous with the path-list constructor. Reaction texts are left unset.
            return new ConversationResponse(buttonText, (RecommendRequest)null)
            {
                DecisionTexts = new[] { decisionText }
            };
        }

        private static ConversationResponse FlavorResponse(string buttonText, ScoreSet flavor, string decisionText, string reactionText)
        {
            // Never returns null; a null text leaves its property at the constructor's value.
            ConversationResponse response = new ConversationResponse(buttonText, new RecommendRequest(flavor));
            if (decisionText != null)
            {
                response.DecisionTexts = new[] { decisionText };
            }
            if (reactionText != null)
            {
                response.ReactionTexts = new[] { reactionText };
            }
            return response;
        }

        // null when the filter can't be made (its models are not in the recipe database)
        private static ConversationResponse FilterResponse(string buttonText, DrinkFilter filter, string decisionText, string reactionText)
        {
            // A null filter gives a null response, which AddResponse then skips.
            if (filter == null)
            {
                return null;
            }

            ConversationResponse response = new ConversationResponse(buttonText, new RecommendRequest(filter));
            if (decisionText != null)
            {
                response.DecisionTexts = new[] { decisionText };
            }
            if (reactionText != null)
            {
                response.ReactionTexts = new[] { reactionText };
            }
            return response;
        }

        /// <summary>
        /// Drops null responses, which is how answers with unknown tags disappear from a prompt.
        /// </summary>
        private static void AddResponse(List<ConversationResponse> responses, ConversationResponse response)
        {
            if (response != null)
            {
                responses.Add(response);
            }
        }

        #endregion

        #region Filters

        private static DrinkFilter CreateHeroFilter(params string[] ingredientTags)
        {
            // Tags whose lookup yields no model or a negative ID drop out. Seven tags of which two
            // find nothing give a hero filter on the other five IDs, and none found gives null.
            List<int> ids = GetIDs(FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(ingredientTags.ToList()));
            if (ids.Count == 0)
            {
                return null;
            }

            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusiveHeroOr(ids);
            return filter;
        }

        private static DrinkFilter CreateIngredientFilter(string ingredientTag)
        {
            // One tag; if it finds several models, all of them are required, since the filter uses
            // And.
            List<int> ids = GetIDs(FlyweightManager.GetBarBackFlyweight<BarBackIngredient>().GetByTag(new List<string> { ingredientTag }));
            if (ids.Count == 0)
            {
                return null;
            }

            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusiveIngredientAnd(ids);
            return filter;
        }

        private static DrinkFilter CreateTypeFilter(params string[] typeTags)
        {
            List<int> ids = GetIDs(FlyweightManager.GetBarBackFlyweight<BarBackDrinkType>().GetByTag(typeTags.ToList()));
            if (ids.Count == 0)
            {
                return null;
            }

            DrinkFilter filter = new DrinkFilter();
            // How several type IDs combine rests on the operator the type filter uses when none is
            // passed.
            filter.AddInclusiveType(ids);
            return filter;
        }

        private static DrinkFilter CreateTempFilter(params string[] tempTags)
        {
            List<int> ids = GetIDs(FlyweightManager.GetBarBackFlyweight<BarBackDrinkTemp>().GetByTag(tempTags.ToList()));
            if (ids.Count == 0)
            {
                return null;
            }

            DrinkFilter filter = new DrinkFilter();
            filter.AddInclusiveTemp(ids);
            return filter;
        }

        private static List<int> GetIDs<T>(List<T> models) where T : IBarBackModel
        {
            // Keeps only non-null models with an ID of 0 or more, in the order given.
            return models.Where(x => x != null && x.ID >= 0).Select(x => x.ID).ToList();
        }

        #endregion
    }
}
