using System.Linq;

using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Laboratory.Description;

using Xunit;

namespace BarBack.Tests.Laboratory
{
    public class DescriptionLaboratoryTests
    {
        /// <summary>
        /// The drink summaries (Home's drink of the day) name at least one flavor: every seeded drink gets one
        /// </summary>
        [Fact]
        public void EverySeededDrinkIsDescribedByAFlavor()
        {
            // Install gives a fresh data folder, so the collection holds what the app seeds and
            // nothing another test added.
            Phone.Install();

            foreach (IDrink drink in DrinkCollection.All().Cast<IDrink>())
            {
                Assert.True(DescriptionLaboratory.GetDisplayFlavorDescriptionsForDrink(drink).Count > 0, drink.Name);
            }
        }
    }
}
