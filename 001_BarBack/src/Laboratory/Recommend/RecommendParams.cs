/*
 * Carries the inputs for one recommendation run: the drink collection, optional flavor preferences
 * and quantity, a normalize flag, and a result size kept within the collection's count.
 */
using BarBack.Core.Drink;
using BarBack.Core.Score;

namespace BarBack.Laboratory.Recommend
{
    public class RecommendParams
    {
        public DrinkCollection DrinkCollection { get; private set; }
        public ScoreSet FlavorPreferences { get; set; } = null;
        public float? PreferredQuantity { get; set; } = null;
        public int ResultSize { get; private set; }
        public bool NormalizeFlavors { get; set; }

        public RecommendParams(DrinkCollection drinkCollection)
        {
            DrinkCollection = drinkCollection;
        }

        public RecommendParams(DrinkCollection drinkCollection, ScoreSet flavorPreferences) : this(drinkCollection)
        {
            FlavorPreferences = flavorPreferences;
        }

        /// <summary>
        /// Clamps to the range 0 to Count; for example, with 10 drinks, 15 gives 10 and -3 gives 0.
        /// </summary>
        public void SetResultsSize(int i)
        {
            ResultSize = i > DrinkCollection.Count ?
                DrinkCollection.Count :
                i < 0 ? 0 : i;
        }

        /// <summary>
        /// Takes a fraction of Count truncated toward zero; for example, 0.25 of 10 drinks gives 2.
        /// Below 0 gives 0, and 1 or more gives Count.
        /// </summary>
        public void SetResultsSize(float percentage)
        {
            if (percentage < 0f) {
                ResultSize = 0;
                return;
            }
            if (percentage >= 1f) {
                ResultSize = DrinkCollection.Count;
                return;
            }
            ResultSize = (int)(DrinkCollection.Count * percentage);
        }
    }
}
