/*
 * Checks that recommendation ranking with flavor normalization turned on orders drinks by their
 * distance from a target preference on the normalized scale. ScoredDrink is a minimal IDrink
 * holding only a key and a score set. Three of them form a DrinkCollection that goes into
 * RecommendParams, which is then given a result size and the normalization flag.
 * RecommendLaboratory.GetRecommendations ranks them, and the test compares the returned keys in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.Interface;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Score;
using BarBack.Laboratory.Recommend;

using Xunit;

namespace BarBack.Tests.Laboratory
{
    public class RecommendLaboratoryTests
    {
        // A drink known only by its key, name and score set: all the ranking reads.
        private class ScoredDrink : IDrink
        {
            public ScoredDrink(string key, ScoreSet scoreSet)
            {
                ContextKey = key;
                ScoreSet = scoreSet;
            }

            public string ContextKey { get; }
            public string Name => ContextKey;
            public ScoreSet ScoreSet { get; }
            public string AltNames => null;
            /// <summary>
            /// Every member that throws NotSupportedException is one the ranking must not read; if
            /// GetRecommendations touches any of them, the test fails with that exception instead
            /// of an assertion.
            /// </summary>
            public BarBackDrinkType Type => throw new NotSupportedException();
            public BarBackDrinkColor Color => throw new NotSupportedException();
            public BarBackDrinkTemp Temperature => throw new NotSupportedException();
            public BarBackGlassContext ServingGlass => throw new NotSupportedException();
            public BarBackGlassContext OriginalServingGlass => throw new NotSupportedException();
            public DrinkInstructions Instructions => throw new NotSupportedException();
            public IDrinkPack DrinkPack => throw new NotSupportedException();
            public DateTime DateAdded => DateTime.MinValue;
            public UserDataDrink UserData => throw new NotSupportedException();
            public IContext<IModel> Context => throw new NotSupportedException();
            public IModel Model => throw new NotSupportedException();
            public int SubstitutionsCount => 0;
            public bool UserCanCreate => false;
            public int MissingComponentsToCreate => 0;
            public string ToExportCode() => throw new NotSupportedException();
        }

        [Fact]
        public void NormalizedRecommendationsRankDrinksOnThePreferenceScale()
        {
            // raw sweetness 2, 16 and 30: normalized over the collection they become 0, 5 and 10
            DrinkCollection drinks = new DrinkCollection(new List<IDrink>
            {
                new ScoredDrink("dry", new ScoreSet(ScoreSet.TAG_SWEET, 2f, ScoreSet.TAG_PROOF, 30f)),
                new ScoredDrink("medium", new ScoreSet(ScoreSet.TAG_SWEET, 16f, ScoreSet.TAG_PROOF, 30f)),
                new ScoredDrink("sweet", new ScoreSet(ScoreSet.TAG_SWEET, 30f, ScoreSet.TAG_PROOF, 30f))
            });

            // The target names only sweetness, at 10 on the normalized scale, giving distances of
            // 10 for "dry", 5 for "medium" and 0 for "sweet"; proof is 30 for all three, so it
            // could not split them anyway.
            RecommendParams parameters = new RecommendParams(drinks, new ScoreSet(ScoreSet.TAG_SWEET, 10f));
            // With room for two results, "dry", the farthest drink, is left out.
            parameters.SetResultsSize(2);
            parameters.NormalizeFlavors = true;

            // The assertion relies on Keys listing the returned drinks in ranking order.
            DrinkCollection results = RecommendLaboratory.GetRecommendations(parameters);

            // unnormalized, "medium" (|16 - 10|) would beat "sweet" (|30 - 10|)
            Assert.Equal(new List<string> { "sweet", "medium" }, results.Keys);
        }
    }
}
