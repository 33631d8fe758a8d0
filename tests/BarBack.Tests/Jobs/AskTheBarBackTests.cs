using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Score;
using BarBack.Page.Conversation;
using BarBack.Utility;

using Rg.Plugins.Popup.Services;

using Xunit;

namespace BarBack.Tests.Jobs
{
    /// <summary>
    /// Ask the BarBack: the chat from the menu, answered by tapping, to the recommended recipes
    /// </summary>
    public class AskTheBarBackTests
    {
        // an answer's flavor on the normalized scale (the script's strong answers)
        private const float SCORE_STRONG = 8f;

        private const string TOP_DESCRIPTION = "The cocktail that best matches your responses";

        public AskTheBarBackTests()
        {
            // the BarBack "types" 1.5 s per bubble; the tests read faster
            foreach (string field in new[] { "POST_TIME_BARBACK_MS", "POST_TIME_USER_MS", "POST_TIME_RESPONSE_MS" })
            {
                // The fields are private statics, set to 100 ms each through reflection. They keep
                // that value for the rest of the run.
                typeof(ConversationPageViewModel).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 100L);
            }
        }

        [Fact]
        public void AnsweringEveryPromptRecommendsTheOwnedDrinkWhoseFlavorsMatchBest()
        {
            Phone phone = Phone.Install();
            List<IDrink> owned = DrinkCollection.All().Cast<IDrink>().Where(x => x.DrinkPack.IsOwnedByUser).ToList();

            // by flavor: sweet and creamy, any temperature, any strength
            phone.OpenMenu("Ask The BarBack");
            Assert.Equal(DateTime.Now.Date, PersistentUtility.GetLastAskTheBarBack().Date);
            Answer(phone, "By flavor", "Sweet", "Creamy");
            WaitFor(phone, "On the rocks");
            // fewer than 8 owned frozen drinks: the director drops the answer
            Assert.True(owned.Count(x => x.Temperature.Tag == BarBackDrinkTemp.TAG_FROZEN) < 8);
            Assert.False(phone.Shows("Frozen"), phone.ScreenText);
            Answer(phone, "Doesn't matter", "Doesn't matter");
            string sweetAndCreamy = OpenResults(phone);

            // The expected drink is worked out from the drinks' own scores, apart from the page.
            Assert.Equal(BestMatch(owned, ScoreSet.TAG_SWEET, ScoreSet.TAG_CREAM), sweetAndCreamy);
            AssertConversationEnded();

            phone.Tap(sweetAndCreamy);
            Assert.True(PopupNavigation.Instance.PopupStack.Count > 0, phone.ScreenText);
            Assert.Contains(sweetAndCreamy, PageText(PopupNavigation.Instance.PopupStack.Last()));
            // One Back closes the preview popup and the next leaves the chat.
            phone.Back();
            phone.Back();
            Assert.True(phone.Shows("Drink of the Day"), phone.ScreenText);

            // by spirit: clear, gin, herbal, any strength
            phone.OpenMenu("Ask The BarBack");
            Answer(phone, "By spirit");
            WaitFor(phone, "Something dark");
            Answer(phone, "Something clear", "Gin", "Herbal", "Doesn't matter");
            string ginAndHerbal = OpenResults(phone);

            // The gin answer only counts drinks with gin among their heroes.
            List<IDrink> gin = owned.Where(x => x.Instructions.GetHeroes(false).Any(y => y.Tag == BarBackIngredient.TAG_GIN)).ToList();
            Assert.Equal(BestMatch(gin, ScoreSet.TAG_HERBAL), ginAndHerbal);
            Assert.NotEqual(sweetAndCreamy, ginAndHerbal);

            // the others open their preview too
            string other = phone.Screen.Last(x => x.StartsWith("- ")).Substring(2);
            phone.Tap(other);
            Assert.Contains(other, PageText(PopupNavigation.Instance.PopupStack.Last()));

            // the stamp stays in the persistent data
            phone.Restart();
            Assert.Equal(DateTime.Now.Date, PersistentUtility.GetLastAskTheBarBack().Date);
        }

        [Fact]
        public void NoPreferenceGivenStillRecommendsOwnedDrinks()
        {
            Phone phone = Phone.Install();
            List<string> owned = DrinkCollection.All().Cast<IDrink>().Where(x => x.DrinkPack.IsOwnedByUser).Select(x => x.Name).ToList();

            // nothing to rank by: the page picks owned drinks at random
            phone.OpenMenu("Ask The BarBack");
            // None of these answers gives a preference.
            Answer(phone, "Surprise me", "Just thirsty", "Anything goes", "Doesn't matter");
            string top = OpenResults(phone);

            List<string> others = phone.Screen.Where(x => x.StartsWith("- ")).Select(x => x.Substring(2)).ToList();
            Assert.Contains(top, owned);
            Assert.All(others, x => Assert.Contains(x, owned));
            // The top recommendation plus the others make 5 to 10 drinks.
            Assert.InRange(others.Count + 1, 5, 10);
            Assert.DoesNotContain(top, others);
        }

        #region Helpers

        // waits for each answer's button and taps it
        private static void Answer(Phone phone, params string[] answers)
        {
            foreach (string answer in answers)
            {
                WaitFor(phone, answer);
                phone.Tap(answer);
            }
        }

        private static void WaitFor(Phone phone, string text)
        {
            // Waits up to 20 s, and on failure shows what the screen held.
            Assert.True(phone.WaitFor(() => phone.Shows(text), 20000), $"{text}:\n{phone.ScreenText}");
        }

        // taps the chat's last bubble and reads the top recommendation
        private static string OpenResults(Phone phone)
        {
            WaitFor(phone, "Tap here");
            phone.Tap("Tap here");
            WaitFor(phone, TOP_DESCRIPTION);

            IReadOnlyList<string> screen = phone.Screen;
            // WaitFor has made sure the description is shown, and the drink's name is on the line
            // after it.
            return screen[screen.ToList().IndexOf(TOP_DESCRIPTION) + 1];
        }

        private static List<string> PageText(Xamarin.Forms.Page page) => Xamarin.Forms.Internals.PageText.Render(page).ToList();

        /// <summary>
        /// The drink closest to strong answers in the given flavors: each flavor of the drinks' (ingredient weighted)
        /// scores mapped onto 0..10 over the pool, mean distance to the answer, ties by name
        /// </summary>
        private static string BestMatch(List<IDrink> pool, params string[] flavors)
        {
            // Drink names in the pool must be unique, since ToDictionary throws on a duplicate
            // key.
            Dictionary<string, float> distances = pool.ToDictionary(x => x.Name, x => 0f);
            foreach (string flavor in flavors)
            {
                float min = pool.Min(x => Score(x, flavor));
                float max = pool.Max(x => Score(x, flavor));
                foreach (IDrink drink in pool)
                {
                    // Example: with scores from 2 to 7, a drink at 4.5 scales to 5 and lies |8 -
                    // 5| = 3 from the answer, halved for two flavors. When every drink has the
                    // same score, all scale to 0 and tie at 8.
                    float scaled = max > min ? (Score(drink, flavor) - min) / (max - min) * 10f : 0f;
                    distances[drink.Name] += Math.Abs(SCORE_STRONG - scaled) / flavors.Length;
                }
            }
            // Ties go to the first name, ignoring case.
            return distances.OrderBy(x => x.Value).ThenBy(x => x.Key, StringComparer.OrdinalIgnoreCase).First().Key;
        }

        /// <summary>
        /// A missing score counts as 0.
        /// </summary>
        private static float Score(IDrink drink, string flavor) => drink.ScoreSet.GetScore(flavor) ?? 0f;

        // the chat posted its last bubble and stopped: no thread keeps a core busy waiting for a prompt
        private static void AssertConversationEnded()
        {
            Process process = Process.GetCurrentProcess();
            TimeSpan before = process.TotalProcessorTime;
            // Over one wall-clock second, less than 300 ms of CPU means less than about a third of
            // a core was busy.
            System.Threading.Thread.Sleep(1000);
            process.Refresh();
            TimeSpan used = process.TotalProcessorTime - before;
            Assert.True(used < TimeSpan.FromMilliseconds(300), $"{used.TotalMilliseconds} ms of CPU in an idle second");
        }

        #endregion
    }
}
