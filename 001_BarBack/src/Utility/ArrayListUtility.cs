using System;
using System.Collections.Generic;

namespace BarBack.Utility
{
    public static class ArrayListUtility
    {
        /// <summary>
        /// In-place Fisher–Yates shuffle. k ranges over 0..n inclusive, so an element may stay
        /// where it is and every permutation is equally likely. Lists of 0 or 1 elements are left
        /// unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            Random rng = new Random();
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Formatting joined string to english sentense such as The quick brown, jumps over and lazy dog.
        /// </summary>
        /// <param name="delimiter">Delimiter between the strings to be joined. Eg. , & and(empty)</param>
        /// <param name="finalPostDelimiterText">Post delimiter text when the index is last - 2 index of array. Eg. and</param>
        /// <param name="array">Array list of strings to be joined</param>
        /// <param name="wrapperFormat">The strings to be joined wrapper, default is {0} ex. &lt;big&gt;{0}&lt;/big&gt;</param>
        /// <returns>Joined string</returns>
        public static string JoinArray(string delimiter, string[] array, string wrapperFormat = "{0}")
        {
            return JoinArray(delimiter, string.Empty, array, wrapperFormat);
        }

        /// <summary>
        /// A null delimiter or array gives "", and null elements become empty.
        /// finalPostDelimiterText follows only the delimiter before the last element. For example,
        /// ", ", "and ", {"a","b","c"} gives "a, b, and c", and a single element gives "a".
        /// </summary>
        public static string JoinArray(string delimiter, string finalPostDelimiterText, string[] array, string wrapperFormat = "{0}")
        {
            var result = "";

            if (delimiter == null || array == null)
            {
                return result;
            }

            for (int i = 0; i < array.Length; i++)
            {
                // wrapper
                var intermediate = array[i];
                if (intermediate == null)
                {
                    intermediate = string.Empty;
                }
                result += string.Format(wrapperFormat, intermediate);

                // delimiter
                if (i != array.Length - 1)
                {
                    result += delimiter;

                    // post delimiter when is the second last index
                    if (i == array.Length  - 2)
                    {
                        result += finalPostDelimiterText;
                    }
                }
            }

            // eg: <big>banana</big> and cider
            return result;
        }

        /// <summary>
        /// Returns default(T) for a null or empty list instead of throwing.
        /// </summary>
        public static T SelectRandomFromList<T>(this List<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default;
            }

            var random = new Random();
            return list[random.Next(list.Count)];
        }

        public static List<T> SelectRandomFromList<T>(List<T> list, int size, bool allowRepeats = false)
        {
            if (list == null)
            {
                return null;
            }

            if (list.Count == 0 || size <= 0)
            {
                return new List<T>();
            }

            // Works on a copy, so the caller's list is never reordered or shrunk.
            List<T> sourceList = new List<T>(list); 
            if (list.Count == size && !allowRepeats)
            {
                sourceList.Shuffle(); return sourceList;
            }
            
            List<T> resultList = new List<T>();

            var random = new Random();
            // Without repeats the result stops at list.Count items even if size is larger; with
            // repeats it always holds size items.
            for (int i = 0; i < size && sourceList.Count > 0; i++)
            {
                int randomIndex = random.Next(sourceList.Count);
                resultList.Add(sourceList[randomIndex]);
                if (!allowRepeats)
                {
                    sourceList.RemoveAt(randomIndex);
                }
            }

            return resultList;
        }
    }
}
