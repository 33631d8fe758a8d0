using System.IO;
using System.Linq;

using Android.App;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Droid.Platform;
using Xamarin.Essentials;
using Xunit;

namespace BarBack.Tests.Android
{
    /// <summary>
    /// The Android head's databases: the assets copied into the app's data folder by AndroidDatabaseHelper and read by the app
    /// </summary>
    public class AndroidDatabaseTests
    {
        [Fact]
        public void FreshInstallReadsTheSeededDrinksWithTheUserDatabaseUpgradedToVersion3()
        {
            Phone.Install();

            DrinkCollection drinks = DrinkCollection.All();

            // Counts rows straight from the main database copied from the assets, so every
            // tbl_Drink row must come through DrinkCollection.All.
            var main = new AndroidDatabaseHelper(new Activity()).CreateConnection("db_recipes_main", "db");
            Assert.Equal(main.ExecuteScalar<int>("SELECT COUNT(*) FROM tbl_Drink"), drinks.Count);
            main.Close();
            IDrink margarita = drinks.Cast<IDrink>().Single(x => x.Name == "Margarita");
            Assert.Equal("m6", margarita.ContextKey);
            Assert.Equal(7, margarita.Instructions.Count);
            Assert.Equal("GLASS_MARGARITA", margarita.ServingGlass.Model.Tag);
            Assert.Equal("Classics", margarita.DrinkPack.Name);
            Assert.True(margarita.DrinkPack.IsOwnedByUser);
            // Index 5 is the sixth of the Margarita's seven instructions.
            Assert.Equal("Shake and strain into the Margarita Glass", margarita.Instructions.InstructionsText[5]);
            IDrink vesper = drinks.Cast<IDrink>().Single(x => x.Name == "Vesper");
            Assert.Equal("Pop Culture", vesper.DrinkPack.Name);
            Assert.False(vesper.DrinkPack.IsOwnedByUser);

            // both databases were copied from the assets into the app's files folder, and the user one upgraded by the app's scripts
            Assert.True(File.Exists(Path.Combine(DeviceStorage.FilesFolder, "db_recipes_main.db")));
            // The preference reads -1 when the key was never written, so 3 shows the user database
            // scripts ran through version 3.
            Assert.Equal(3, Preferences.Get("LAST_DATABASE_VERSION_USER", -1));
            var user = new AndroidDatabaseHelper(new Activity()).CreateConnection("db_recipes_user_data", "db");
            // A fresh install has ten owned pack rows with keys starting "m" and no instructions
            // created by the user.
            Assert.Equal(10, user.ExecuteScalar<int>("SELECT COUNT(*) FROM tbl_DrinkPackData WHERE dpd_pack_key LIKE 'm%' AND dpd_has = 1"));
            Assert.Equal(0, user.ExecuteScalar<int>("SELECT COUNT(*) FROM tbl_InstructionCreate"));
            user.Close();
        }
    }
}
