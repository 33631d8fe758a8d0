/*
 * Random numbers, rounding, linear rescaling and ounce-centiliter conversion. All randomness comes
 * from one shared Random instance guarded by a lock, and FlipCoin, Probability and RollDice all
 * build on GetRandomInt.
 */
using System;

namespace BarBack.Utility
{
    public static class MathUtility
    {
        /// <summary>
        /// System.Random is not safe for concurrent use, so every draw goes through m_RandomLock.
        /// </summary>
        private static readonly Random m_Random = new Random();
        private static readonly object m_RandomLock = new object();

        public static int GetRandomInt(int min, int max)
        {
            lock (MathUtility.m_RandomLock)
            {
                // Next excludes its upper bound, so passing max + 1 makes max itself reachable;
                // for example, (1, 6) yields 1 to 6.
                return MathUtility.m_Random.Next(min, max + 1);
            }
        }

        /// <summary>
        ///     Returns a random float from <paramref name="min"/> to <paramref name="max"/>
        /// </summary>
        public static float GetRandomFloat(float min, float max)
        {
            lock (MathUtility.m_RandomLock)
            {
                // NextDouble is always below 1, so max itself is never returned and the range is
                // [min, max).
                return (float)(MathUtility.m_Random.NextDouble() * (max - min) + min);
            }
        }

        public static float GetRoundFloat(this float val, int decimals)
        {
            return (float)Math.Round(val, decimals);
        }

        public static float TransformValueToScale(float val, float origScaleMin, float origScaleMax, float newScaleMin, float newScaleMax)
        {
            // Linear mapping, so origScaleMin and origScaleMax must differ. Example: 5 on 0..10
            // mapped to 0..100 gives 100 * 5 / 10 + 0 = 50.
            return ((newScaleMax - newScaleMin) * (val - origScaleMin) / (origScaleMax - origScaleMin)) + newScaleMin;
        }

        public static float ConvertOuncesToCentiliter(float ounces)
        {
            return (float)(ounces * 2.95735);
        }

        /// <summary>
        /// Uses 3 cl per ounce instead of 2.95735, then snaps the fraction to a friendly value: a
        /// whole number at or below 0.1 or at 0.9 and above, halves from 0.4 to 0.6, thirds for 0.3
        /// and 0.6, and quarters for 0.2 and 0.7 to 0.8. Example: 1.5 oz gives 4.5 with fraction
        /// 0.5, and the halves rule keeps 4.5.
        /// </summary>
        public static float ConvertOuncesToCentiliterPretty(float ounces)
        {
            float initialAmount = MathUtility.GetRoundFloat(ounces * 3.0f, 1);
            float decimalAmount = MathUtility.GetRoundFloat(initialAmount % 1.0f, 1);
            float returnAmount = initialAmount;
            if (decimalAmount == 0 || decimalAmount <= 0.1f)
            {
                // Truncates to the whole number, dropping a fraction of up to 0.1.
                returnAmount = (int)initialAmount;
            }
            else if (decimalAmount >= 0.9f)
            {
                returnAmount = (float)Math.Round(initialAmount);
            }
            else if (decimalAmount < 0.6f && decimalAmount >= 0.4f)
            {
                returnAmount = MathUtility.GetRoundFloat((float)(Math.Round(initialAmount * 2.0f, MidpointRounding.AwayFromZero) / 2.0f), 1);
            }
            else if ((decimalAmount < 0.4f && decimalAmount >= 0.3f) || (decimalAmount < 0.7f && decimalAmount >= 0.6f))
            {
                returnAmount = MathUtility.GetRoundFloat((float)(Math.Round(initialAmount * 3.0f, MidpointRounding.AwayFromZero) / 3.0f), 2);
            }
            else if ((decimalAmount < 0.3f && decimalAmount >= 0.2f) || (decimalAmount <= 0.8f && decimalAmount >= 0.7f))
            {
                returnAmount = MathUtility.GetRoundFloat((float)(Math.Round(initialAmount * 4.0f, MidpointRounding.AwayFromZero) / 4.0f), 2);
            }
            return returnAmount;
        }

        public static float ConvertCentilitersToOunces(float centiliters)
        {
            return (float)(centiliters / 2.95735);
        }

        public static bool FlipCoin()
        {
            return MathUtility.GetRandomInt(0, 1) == 1;
        }

        public static bool Probability(float trueProbability)
        {
            if (trueProbability <= 0) // 0%
            {
                return false;
            }
            if (trueProbability >= 100) // 100%
            {
                return true;
            }

            // There are 101 possible values. The threshold is trueProbability times 100,
            // truncated; for example, 0.25 gives 25, which is true for 26 of the 101 values.
            int random = MathUtility.GetRandomInt(0, 100);
            return random <= (int)(trueProbability * 100);
        }

        public static int RollDice(int numOfDice = 1)
        {
            return RollDice(6, numOfDice);
        }

        public static int RollDice(int dieSides, int numOfDice)
        {
            // Negative dice or fewer than one side gives 0; zero dice also sums to 0 through the
            // empty loop.
            if (numOfDice < 0 || dieSides < 1)
            {
                return 0;
            }
            int result = 0;
            for (int die = 0; die < numOfDice; die++)
            {
                result += MathUtility.GetRandomInt(1, dieSides);
            }
            return result;
        }
    }
}
