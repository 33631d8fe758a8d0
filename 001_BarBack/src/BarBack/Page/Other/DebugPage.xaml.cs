/*
 * Debug actions for the app, run from the page's handlers. They reset stored database versions,
 * clear in-memory caches, delete drink images and randomly set ownership of ingredients, glasses
 * and store drink packs. Other actions run batch checks over every drink (summary generation,
 * similar-drink lookup, code round-trip) and report success counts, average sizes and failures.
 * Long-running handlers follow one pattern: push a loading popup, do the work inside Task.Run,
 * report, then pop all popups. Ownership changes finish by calling ClearCaches, which shows its
 * own popup and clears the flyweight and laboratory caches.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BarBack.Utility;
using BarBack.Storage;
using BarBack.Storage.Database;
using BarBack.Page.Load;
using BarBack.Core.Flyweight;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.UserDefModel;
using BarBack.Laboratory;
using BarBack.Laboratory.Recommend;
using BarBack.Laboratory.Description;
using BarBack.Laboratory.Personal;
using BarBack.Laboratory.Image;

namespace BarBack.Page.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugPage : ContentPage
    {
        public DebugPage()
        {
            InitializeComponent();
        }

        // Private

        private void DesyncMainDatabase(object sender, EventArgs e)
        {
            // Overwrites the recorded Main database version with -1 rather than deleting the
            // preference.
            PreferenceManager.SetLastDatabaseVersion(DatabaseSource.Main, -1);
            MessageUtility.ShortMessage("Main Database version cleared");
        }

        private void DesyncUserDatabase(object sender, EventArgs e)
        {
            PreferenceManager.SetLastDatabaseVersion(DatabaseSource.User, -1);
            MessageUtility.ShortMessage("User Database version cleared");
        }

        private async void ClearCaches(object sender, EventArgs e)
        {
            // Awaiting the push with animation off puts the popup on screen before the background
            // work starts.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);

            // The four caches are cleared on a worker thread so the UI thread stays free to show
            // the loading popup.
            await Task.Run(() =>
            {
                FlyweightManager.ClearCache();
                RelationLaboratory.ClearCache();
                RecommendLaboratory.ClearCache();
                DescriptionLaboratory.ClearDrinksCache();
            });

            // PopAllAsync removes every popup on the stack, so it is only called when at least one
            // is still there.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync(false);
        }

        private void RemoveDrinkImages(object sender, EventArgs e)
        {
            ImageLaboratory.DeleteAllDrinkImages(true);
            MessageUtility.ShortMessage("Drink images removed");
        }

        private void GetAllInventory(object sender, EventArgs e)
        {
            // Uses a probability of 1.0 for every ingredient and glass.
            SetInventory(1.0F);
        }

        private void GetSomeInventory(object sender, EventArgs e)
        {
            // One random value in 0.3–0.6 is chosen here, then each item is drawn against it. For
            // example, 0.45 over 100 ingredients gives about 45 owned.
            SetInventory(MathUtility.GetRandomFloat(0.3F, 0.6F));
        }

        private void RemoveAllInventory(object sender, EventArgs e)
        {
            SetInventory(0.0F);
        }

        private void GetAllPremiumPacks(object sender, EventArgs e)
        {
            // Type 0 restricts the change to store packs whose Type casts to 0. The next handler
            // uses 1.
            SetDrinkPacks(1.0F, 0);
        }

        private void GetAllExpansionPacks(object sender, EventArgs e)
        {
            SetDrinkPacks(1.0F, 1);
        }

        private void RemoveAllPacks(object sender, EventArgs e)
        {
            // Leaves type at its default of -1, so no type filter applies and every store pack
            // gets probability 0.
            SetDrinkPacks(0.0F );
        }

        private async void CreateSummaries(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);
            // The drink list is fetched on the calling thread before the background task and is
            // only read inside it.
            DrinkCollection drinks = DrinkCollection.All();

            // These counters are captured by the single background lambda and read only after it
            // is awaited, so no two threads touch them at once.
            int successfulCount = 0;
            int failCount = 0;
            int totalSummaryLength = 0;

            await Task.Run(() =>
            {
                foreach (IDrink drink in drinks)
                {
                    try
                    {
                        string summary = PersonalLaboratory.GenerateDrinkSummary(drink);

                        // A drink counts as a success only if GenerateDrinkSummary returns without
                        // throwing. Any exception goes to the failure count instead.
                        successfulCount++;
                        totalSummaryLength += summary.Length;
                    }
                    catch
                    {
                        failCount++;
                    }
                }
            });

            // The average uses integer division, so 3 summaries totalling 100 characters report
            // 33. The guard avoids dividing by zero when nothing succeeded.
            MessageUtility.LongMessage(string.Format("{0} summaries created ({1} avg len), {2} failures", successfulCount,
                successfulCount > 0 ? totalSummaryLength / successfulCount : 0, failCount));

            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync(false);
        }

        private async void GetSimilar(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);
            DrinkCollection drinks = DrinkCollection.All();

            int successfulCount = 0;
            int failCount = 0;
            int totalSimilarCount = 0;

            await Task.Run(() =>
            {
                foreach (IDrink drink in drinks)
                {
                    try
                    {
                        // A fresh copy per drink keeps the drink out of its own candidate list
                        // without changing the shared collection. Up to 5 similar drinks are
                        // requested.
                        DrinkCollection drinksCopy = new DrinkCollection(drinks);
                        drinksCopy.Remove(drink);

                        DrinkCollection similar = RecommendLaboratory.GetSimilar(drinksCopy, drink, 5);

                        successfulCount++;
                        totalSimilarCount += similar.Count;
                    }
                    catch
                    {
                        failCount++;
                    }
                }
            });

            MessageUtility.LongMessage(string.Format("{0} similars calculated ({1} avg len), {2} failures", successfulCount,
                successfulCount > 0 ? totalSimilarCount / successfulCount : 0, failCount));

            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync(false);
        }

        private async void TestDecoder(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);
            DrinkCollection drinks = DrinkCollection.All();

            int successfulCount = 0;
            int failCount = 0;
            int totalCodeLength = 0;

            await Task.Run(() =>
            {
                foreach (IDrink drink in drinks)
                {
                    try
                    {
                        // Each drink is encoded to a code and then decoded again.
                        string code = DrinkDecoder.ToCode(drink);

                        // A false result is turned into an exception so the shared catch counts it
                        // as a failure.
                        if (!DrinkDecoder.TryConvertFromCode(code, out UserDefDrink userDef,
                            out List<UserDefInstruction> instructions, out string message))
                            throw new Exception();

                        totalCodeLength += code.Length;
                        successfulCount++;
                    }
                    catch (Exception) { failCount++; }
                }
            });

            MessageUtility.LongMessage(string.Format("{0} codes encoded and decoded ({1} avg len), {2} failures", successfulCount,
                successfulCount > 0 ? totalCodeLength / successfulCount : 0, failCount));

            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync(false);
        }

        /// <summary>
        /// async void, so callers continue before the update finishes.
        /// </summary>
        private async void SetInventory(float percent)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);

            await Task.Run(() =>
            {
                // ToArray takes a snapshot of the context flyweight before ownership is written.
                BarBackIngredientContext[] ingredients = FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>().GetAll().ToArray();

                foreach (BarBackIngredientContext ingredient in ingredients)
                    ingredient.IsOwnedByUser = MathUtility.Probability( percent );

                BarBackGlassContext[] glasses = FlyweightManager.GetContextFlyweight<BarBackGlassContext,BarBackGlass>().GetAll().ToArray();

                foreach (BarBackGlassContext glass in glasses)
                    glass.IsOwnedByUser = MathUtility.Probability( percent );
            });

            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync(false);

            // Called after this popup is gone. ClearCaches pushes its own popup and ignores its
            // arguments, so nulls are passed.
            ClearCaches(null, null);
        }

        private async void SetDrinkPacks(float percent, int type = -1)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);

            await Task.Run(() =>
            {
                BarBackDrinkPackContext[] drinkPacks = FlyweightManager.GetContextFlyweight<BarBackDrinkPackContext, BarBackDrinkPack>().GetAll().ToArray();

                foreach (BarBackDrinkPackContext drinkPack in drinkPacks)
                {
                    // Packs that are not store items are skipped and keep their current ownership.
                    if (!drinkPack.Model.IsStoreItem)
                        continue;

                    // A type below 0 turns this filter off. Otherwise the pack's Type enum is
                    // compared by its integer value.
                    if (type >= 0 && (int)(drinkPack.Model.Type) != type)
                        continue;

                    drinkPack.IsOwnedByUser = MathUtility.Probability(percent);
                }
            });

            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync(false);

            ClearCaches(null, null);
        }
    }
}
