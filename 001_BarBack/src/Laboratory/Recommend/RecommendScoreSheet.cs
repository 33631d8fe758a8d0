/*
 * Records one drink's recommendation results: the drink, a score set computed for it, and four
 * nullable scores that stay null until a caller fills them.
 */
using BarBack.Core.Drink.Interface;
using BarBack.Core.Score;

namespace BarBack.Laboratory.Recommend
{
    public class RecommendScoreSheet
    {
        public IDrink Drink { get; private set; }
        /// <summary>
        /// Read from the drink on each access rather than stored.
        /// </summary>
        public ScoreSet OriginalScoreSet { get { return Drink.ScoreSet; } }
        public ScoreSet RecommendScoreSet { get; private set; }

        public float? StrengthRecommendScore { get; set; }
        public float? FlavorRecommendScore { get; set; }
        public float? QuantityRecommendScore { get; set; }
        public float? WeightedRecommendScore { get; set; }

        public RecommendScoreSheet(IDrink drink, ScoreSet recScoreSet)
        {
            Drink = drink;
            RecommendScoreSet = recScoreSet;
        }
    }
}
