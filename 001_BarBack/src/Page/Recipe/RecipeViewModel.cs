/*
 * Wraps one IDrink as a bindable recipe view model. Plain getters turn the drink's scores,
 * instructions, pack and user data into display text and images. Ingredient previews, component
 * lists, numbered steps, similar recipes and chart series are built on first read, cached in
 * private fields and never rebuilt, so they show the drink as it was at that moment. Commands open
 * the preview popup, the details page on the root page's detail navigation, or the notes editor.
 * The notes and bookmark paths raise property changes so that bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

using BarBack.Core.Context;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Core.Drink.Interface;
using BarBack.Common.ViewModel;
using BarBack.Common.Enum;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Score;
using BarBack.Common.Interface;
using BarBack.Laboratory.Description;
using BarBack.Common.Adapter;
using BarBack.Laboratory.Recommend;
using BarBack.Laboratory.Image;
using BarBack.Utility;
using BarBack.Laboratory.Personal;

using BarBack.Page.Recipe.Info;
using BarBack.Page.Root;
using BarBack.Storage;

namespace BarBack.Page.Recipe
{
    public class RecipeViewModel : BaseViewModel, IWithVisibility, IWithName
    {
        #region //Variables

        /// <summary>
        /// Missing-component counts below this value produce no standalone missing label. With 2,
        /// one missing component shows nothing and three show "Missing 3 components".
        /// </summary>
        private int MISSING_COMPONENT_LABEL_THRESHOLD = 2;

        private bool m_IsVisible;
        /// <summary>
        /// These caches are filled lazily by their properties, with null meaning not yet built.
        /// Nothing in this class clears them.
        /// </summary>
        private string m_IngredientsPreview;
        private string m_HeroesFlattened;
        private string m_FlavorsFlattened;
        private ObservableCollection<RecipeComponentViewModel> m_GlassComponents;
        private ObservableCollection<RecipeComponentViewModel> m_IngredientComponents;
        private ObservableCollection<RecipeInstructionViewModel> m_Instructions;
        private ObservableCollection<RecipeViewModel> m_SimilarRecipes;
        private ObservableCollection<SeriesEntry> m_CharacterEntries;
        private ObservableCollection<SeriesEntry> m_FlavorEntries;
        #endregion
        #region //Properties
        /// <summary>
        /// Set once in the constructor. Every member reads through it, and the constructor does no
        /// null check, so a null drink fails on first access.
        /// </summary>
        private IDrink Drink { get; }

        public string Key
        {
            get { return Drink.ContextKey; }
        }

        public string Name
        {
            get { return Drink.Name; }
        }

        public string AltName
        {
            get { return Drink.AltNames; }
        }

        public string DrinkPackName
        {
            get { return Drink.DrinkPack.Name; }
        }

        public bool InStock
        {
            get { return Drink.UserCanCreate; }
        }

        public bool HasAltName
        {
            get { return !String.IsNullOrEmpty(AltName); }
        }

        public bool HasMissingComponentsAndSubstitutionsLabel
        {
            get { return false; }
        }

        public string Summary
        {
            // Regenerated on every read, not cached.
            get { return PersonalLaboratory.GenerateDrinkSummary(Drink); }
        }

        /// <summary>
        /// Set to true only on the first entry that the owning view model's SimilarRecipes
        /// produces.
        /// </summary>
        public bool IsFirstInList { get; set; }

        public bool HasSimilarRecipes
        {
            // The IsPreview check short-circuits first, so previews never trigger the
            // similar-recipe search that reading SimilarRecipes starts.
            get { return !IsPreview && SimilarRecipes != null && SimilarRecipes.Count > 0; }
        }

        public string Notes
        {
            get { return Drink.UserData.Notes; }

        }

        public bool HasNotes
        {
            get { return !String.IsNullOrEmpty(Notes); }
        }

        public bool MissingNotes
        {
            get { return String.IsNullOrEmpty(Notes); }
        }

        public bool ShowCharts
        {
            // Read from preferences on each access, so a changed setting shows once a view
            // rebinds.
            get { return PreferenceManager.ShowRecipeChart; }
        }
        #endregion
        #region //Accessors

        /// <summary>
        /// Set by the creator. It switches DrinkImage to a built image and hides similar recipes.
        /// </summary>
        public bool IsPreview { get; set; }

        public bool IsCustomRecipe
        {
            get { return Drink.DrinkPack.Type == DrinkPackType.Custom; }
        }

        public bool IsVisible
        {
            get { return m_IsVisible; }
            // SetProperty runs only on a real change, so setting the same value raises no
            // notification.
            set { if (m_IsVisible != value) { SetProperty(ref m_IsVisible, value); } }
        }

        public string StrengthPercentLabel
        {
            get
            {
                // Halves the proof score to get alcohol by volume, then rounds with
                // GetRoundFloat(1). A proof of 80 gives "40%". A missing score falls back to the
                // default value.
                float proof = Drink.Instructions.ScoreSet[ScoreSet.TAG_PROOF].GetValueOrDefault();
                return $"{(proof / 2f).GetRoundFloat(1)}%";
            }
        }

        public string StrengthProofLabel
        {
            get
            {
                float proof = Drink.Instructions.ScoreSet[ScoreSet.TAG_PROOF].GetValueOrDefault();
                return $"{proof.GetRoundFloat(0)} proof";
            }
        }

        public string StrengthLabel
        {
            // Combines the strength description with both numeric forms, for example
            // "<description>, 40% (80 proof)".
            get { var description = DescriptionLaboratory.GetDisplayStrengthDescription( Drink.Instructions.ScoreSet[ScoreSet.TAG_PROOF].GetValueOrDefault() );
                return $"{description.Text}, {StrengthPercentLabel} ({StrengthProofLabel})";
            }
        }

        public string TypeLabel
        {
            get { return Drink.Type.Name; }
        }

        public string SizeAmountLabel
        {
            get
            {
                string val = String.Empty;

                // Consumed size is stored in ounces and converted only for metric display.
                float size = Drink.Instructions.ConsumedSizeOunces;
                if (PreferenceManager.MeasurementUnit == MeasurementUnit.Metric)
                {
                    size = MathUtility.ConvertOuncesToCentiliterPretty(size);
                    // The tilde marks a converted value that is not a multiple of a quarter.
                    if (size % 0.25 != 0) { val += "~"; }
                }
                else
                {
                    // The tilde test uses the unrounded size. 2.5 oz gives "2.5 oz", while 2.3 oz
                    // gives "~2.3 oz".
                    if (size % 0.25 != 0) { val += "~"; }
                    // Whole values skip rounding, so 2 oz prints as "2".
                    if (size % 1 != 0) { size = size.GetRoundFloat(1); }
                }
                
                val += size.ToString();

                if (PreferenceManager.MeasurementUnit == MeasurementUnit.Metric) { val += " cl"; }
                else { val += " oz"; }

                return val;
            }
        }
        public string SizeLabel
        {
            // Size description and amount come from the same ConsumedSizeOunces, so both always
            // describe one value.
            get { return DescriptionLaboratory.GetDisplaySizeDescription( Drink.Instructions.ConsumedSizeOunces ).Text + $" ({SizeAmountLabel})"; }
        }

        public string TemperatureLabel
        {
            get { return Drink.Temperature.Name; }
        }

        public string DrinkUnitAmountLabel
        {
            get
            {
                // Rounds once, then rounds again only when a fractional part remains.
                float drinkUnits = Drink.Instructions.DrinkUnits.GetRoundFloat(1);
                if (drinkUnits % 1 != 0) { drinkUnits = drinkUnits.GetRoundFloat(1); }
                return drinkUnits.ToString();
            }
        }

        public string DrinkUnitsLabel
        {
            get
            {
                float drinkUnits = Drink.Instructions.DrinkUnits.GetRoundFloat(1);
                // Pluralisation uses the same rounded value as the amount text, so 1 reads "1
                // standard drink" and 1.5 reads "1.5 standard drinks".
                return DrinkUnitAmountLabel + " standard drink" + (drinkUnits == 1 ? "" : "s");
            }
        }
        public string TypeAndSizeLabel
        {
            get { return TypeLabel + ", " + SizeLabel; }
        }

        public string MissingComponentsLabel
        {
            get
            {
                // Zero, or any count below the threshold, returns empty.
                if (Drink.MissingComponentsToCreate == 0 || Drink.MissingComponentsToCreate < MISSING_COMPONENT_LABEL_THRESHOLD) { return string.Empty; }
                string text = $"Missing {Drink.MissingComponentsToCreate} component";
                if (Drink.MissingComponentsToCreate > 1) { text += "s"; }
                return text;
            }
        }

        public string SubstitutionsLabel
        {
            get
            {
                if (Drink.SubstitutionsCount == 0) { return string.Empty; }
                string text = $"{Drink.SubstitutionsCount} substitution";
                if (Drink.SubstitutionsCount > 1) { text += "s"; }
                return text;
            }
        }

        public string MissingComponentsAndSubstitutionsLabel
        {
            get
            {
                // Picks one of four forms. If neither count is set, it returns empty. If only
                // substitutions exist, it uses SubstitutionsLabel. If only missing components
                // exist, it uses MissingComponentsLabel, so a single missing component alone still
                // yields empty. With both, it builds text such as "1 missing component, 2
                // substitutions".
                if (Drink.MissingComponentsToCreate == 0 && Drink.SubstitutionsCount == 0) { return string.Empty; }
                else if (Drink.MissingComponentsToCreate == 0) { return SubstitutionsLabel; }
                else if (Drink.SubstitutionsCount == 0) { return MissingComponentsLabel; }
                else
                {
                    string text = $"{Drink.MissingComponentsToCreate} missing component";
                    if (Drink.MissingComponentsToCreate > 1) { text += "s"; }
                    text += $", {Drink.SubstitutionsCount} substitution";
                    if (Drink.SubstitutionsCount > 1) { text += "s"; }
                    return text;
                }
            }
        }
        #region //Previews

        public string IngredientsPreviewFlattened
        {
            get
            {
                if (m_IngredientsPreview == null)
                {
                    // The tag list leaves out TAG_OTHER, so those ingredients never appear in the
                    // preview text.
                    var types = FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>().GetByTag(new List<string> { BarBackIngredientType.TAG_SPIRIT, BarBackIngredientType.TAG_LIQUEUR, BarBackIngredientType.TAG_WINE, BarBackIngredientType.TAG_BEER, BarBackIngredientType.TAG_MIXER, BarBackIngredientType.TAG_GARNISH });
                    var ingTypes = types.Select(x => x.ID).ToList();
                    // Keeps only ingredients whose type is in the list, then orders them by the
                    // type's position in the list that GetByTag returned, so the grouping follows
                    // that order.
                    var ingredients = Drink.Instructions.ExtractIngredients(true, true).Where(x => ingTypes.Contains(x.Model.IngredientTypeID)).OrderBy(x => ingTypes.IndexOf(x.Model.IngredientTypeID)).Select(x => x.Model.Name).ToList();

                    // Joined with ", " once and cached for later reads.
                    m_IngredientsPreview = ArrayListUtility.JoinArray(", ", ingredients.ToArray());                      
                }
                return m_IngredientsPreview;
            }
        }

        public string HeroesFlattened
        {
            get
            {
                if (m_HeroesFlattened == null)
                {
                    // Hero names are joined in the order GetHeroes(false) returns them.
                    m_HeroesFlattened = ArrayListUtility.JoinArray(", ", Drink.Instructions.GetHeroes(false).Select(x => x.Name).ToArray());
                }
                return m_HeroesFlattened;
            }
        }

        public string FlavorsFlattened
        {
            get
            {
                if (m_FlavorsFlattened == null)
                {
                    // Flavor description texts are sorted alphabetically before joining, so the
                    // order does not depend on the score.
                    m_FlavorsFlattened = ArrayListUtility.JoinArray(", ", DescriptionLaboratory.GetDisplayFlavorDescriptionsForDrink(Drink).Select(x => x.Text).OrderBy(x => x).ToArray());
                }
                return m_FlavorsFlattened;
            }
        }
        #endregion
        #region //Observables

        public bool IsBookmarked
        {
            get { return Drink.UserData.IsBookmarked; }
            // Writes straight into the drink's user data and raises both bookmark image properties
            // with it. There is no equality check, so every set notifies.
            set { Drink.UserData.IsBookmarked = value; OnPropertyChanged(nameof(IsBookmarked)); OnPropertyChanged(nameof(BookmarkImage)); OnPropertyChanged(nameof(BookmarkImageList));}
        }

        public ObservableCollection<RecipeComponentViewModel> GlassComponents
        {
            get
            {
                if(m_GlassComponents == null)
                {
                    List<RecipeComponentViewModel> glasses = new List<RecipeComponentViewModel>();
                    // Glasses are listed alphabetically by model name.
                    foreach (var glass in Drink.Instructions.ExtractGlasses(true).OrderBy(x => x.Model.Name))
                    {
                        // Names of glasses that this glass stands in for, sorted. A non-empty list
                        // yields the "(replaces A, B)" note.
                        List<string> replaces = Drink.Instructions.GetReplacedGlassesForGlass(glass.ID).OrderBy(x => x.Model.Name).Select(x => x.Model.Name).ToList();

                        string tertiary = null;
                        // The replacement note takes priority. The ignored note appears only for
                        // an ignored glass the user does not own. Otherwise the note stays null.
                        if (replaces.Count > 0)
                        {
                            tertiary = replaces.Count == 0 ? string.Empty : $"(replaces {ArrayListUtility.JoinArray(", ", replaces.ToArray())})";
                        }
                        else if(Drink.Instructions.IsGlassUserHasIgnored(glass.Model) && !glass.IsOwnedByUser)
                        {
                            tertiary = "(in stock ignored by settings)";
                        }
                        // Uses the overload without a quantity, so glass rows carry no amount.
                        glasses.Add(new RecipeComponentViewModel(glass.Model.Name, tertiary, glass.IsOwnedByUser, Drink.Instructions.IsGlassUserHasIgnored(glass.Model)));

                    }
                    m_GlassComponents = new ObservableCollection<RecipeComponentViewModel>(glasses);
                }                   
                return m_GlassComponents;
            }
        }

        public ObservableCollection<RecipeComponentViewModel> IngredientComponents
        {
            get
            {
                if(m_IngredientComponents == null)
                {
                    // Unlike the preview, this list includes TAG_OTHER types.
                    var types = FlyweightManager.GetBarBackFlyweight<BarBackIngredientType>().GetByTag(new List<string> { BarBackIngredientType.TAG_SPIRIT, BarBackIngredientType.TAG_LIQUEUR, BarBackIngredientType.TAG_WINE, BarBackIngredientType.TAG_BEER, BarBackIngredientType.TAG_MIXER, BarBackIngredientType.TAG_GARNISH, BarBackIngredientType.TAG_OTHER });
                    var ingTypes = types.Select(x => x.ID).ToList();
                    // Sorts by the type's position in the list, then by name. An ingredient whose
                    // type is not in the list gets IndexOf -1 and sorts ahead of all the others.
                    var ingredients = Drink.Instructions.ExtractIngredients(true, true).OrderBy(x => ingTypes.IndexOf(x.Model.IngredientTypeID)).ThenBy(x => x.Model.Name).ToList();

                    List<RecipeComponentViewModel> ingVMList = new List<RecipeComponentViewModel>();
                    foreach (var ing in ingredients)
                    {
                        // The same replacement and ignored-note rules as for glasses, but per
                        // ingredient.
                        List<string> replaces = Drink.Instructions.GetReplacedIngredientsForIngredient(ing.ID).OrderBy(x => x.Model.Name).Select(x => x.Model.Name).ToList();

                        string tertiary = null;
                        if (replaces.Count > 0)
                        {
                            tertiary = replaces.Count == 0 ? string.Empty : $"(replaces {ArrayListUtility.JoinArray(", ", replaces.ToArray())})";
                        }
                        else if (Drink.Instructions.IsIngredientUserHasIgnored(ing.Model) && !ing.IsOwnedByUser)
                        {
                            tertiary = "(in stock ignored by settings)";
                        }
                        // Ice, glass and null-tagged ingredients get no quantity text. Every other
                        // ingredient asks the instructions for its amount text.
                        string quant = ing.Model.Tag.Equals(BarBackIngredient.TAG_ICE) || ing.Model.Tag.Equals(BarBackIngredient.TAG_GLASS) || ing.Model.Tag.Equals(BarBackIngredient.TAG_NULL) ? null : Drink.Instructions.GetQuantityTextForIngredient(ing.Model);

                        ingVMList.Add(new RecipeComponentViewModel(ing.Model.Name, tertiary, quant, ing.IsOwnedByUser, Drink.Instructions.IsIngredientUserHasIgnored(ing.Model)));
                    }
                    m_IngredientComponents = new ObservableCollection<RecipeComponentViewModel>(ingVMList);
                }
                return m_IngredientComponents;
            }
        }

        public ObservableCollection<RecipeInstructionViewModel> Instructions
        {
            get
            {
                if (m_Instructions == null)
                {
                    List<RecipeInstructionViewModel> instructions = new List<RecipeInstructionViewModel>();
                    // Steps are numbered from one in list order, giving labels "1.", "2." and so
                    // on.
                    List<string> ints = Drink.Instructions.InstructionsText;
                    for(int i = 0; i < ints.Count; i++)
                    {
                        instructions.Add(new RecipeInstructionViewModel($"{i + 1}.", ints[i]));
                    }
                    m_Instructions = new ObservableCollection<RecipeInstructionViewModel>(instructions);
                }
                return m_Instructions;
            }
        }

        public ObservableCollection<RecipeViewModel> SimilarRecipes
        {
            get
            {
                if(m_SimilarRecipes == null)
                {
                    // Candidates are all drinks that pass the inclusive owned filter, with the
                    // current drink removed so it cannot recommend itself.
                    DrinkFilter filter = new DrinkFilter();
                    filter.AddInclusiveOwned();

                    DrinkCollection allForSimilarity = filter.Filter( DrinkCollection.All());
                    allForSimilarity.Remove(Drink);

                    // Asks for up to 5 similar drinks and wraps each one in a new RecipeViewModel.
                    var similarViewModel = RecipeViewModelAdapter.ToViewModel(RecommendLaboratory.GetSimilar(allForSimilarity, Drink, 5));
                    if(similarViewModel.Count > 0)
                    {
                        // Only the first entry is flagged, so a list view can style the leading
                        // item differently.
                        similarViewModel[0].IsFirstInList = true;
                    }

                    m_SimilarRecipes = new ObservableCollection<RecipeViewModel>(similarViewModel);
                }
                return m_SimilarRecipes;
            }
        }

        public ObservableCollection<SeriesEntry> CharacterEntries
        {
            get
            {
                if (m_CharacterEntries == null)
                {
                    // Constrain is called on a ScoreSet built from the drink's set, not on
                    // Drink.ScoreSet itself.
                    ScoreSet tempScoreSet = new ScoreSet(Drink.ScoreSet);
                    tempScoreSet.Constrain();
                    List<SeriesEntry> entries = new List<SeriesEntry>();

                    // Balance is the TAG_SMOOTH score minus the TAG_COMPLEX score, whatever the
                    // local variable names suggest.
                    float balScore = tempScoreSet.GetScore(ScoreSet.TAG_SMOOTH).GetValueOrDefault();
                    float smoScore = tempScoreSet.GetScore(ScoreSet.TAG_COMPLEX).GetValueOrDefault();
                    float balRawMin = -5;
                    float balRaw = balScore - smoScore;
                    // Balance is floored at -5, so smooth 3 and complex 9 give -6, which becomes
                    // -5. An exact zero becomes 0.2.
                    if(balRaw < balRawMin) { balRaw = balRawMin; }
                    else if (balRaw == 0) { balRaw = 0.2f; }
                    entries.Add(new SeriesEntry("Balance", balRaw));

                    float proofScore = tempScoreSet.GetScore(ScoreSet.TAG_PROOF).GetValueOrDefault();
                    float proofRawThreashold = 20;
                    float proofRawCeil = 60;
                    float proofRaw = proofScore;
                    // Proof is capped at 60 before scaling. A proof of exactly 20 is moved to 24.
                    if(proofRaw > proofRawCeil) { proofRaw = proofRawCeil; }
                    else if(proofRaw == proofRawThreashold) { proofRaw = proofRawThreashold + 4; }

                    // The branch tests the uncapped proofScore. Below 20, the value maps from the
                    // range PROOF_FLOOR to 60 onto minus half the normalized ceiling up to 0. From
                    // 20 up, including the adjusted 24, it maps from the range 20 to 60 onto 0 up
                    // to the ceiling.
                    if (proofScore < proofRawThreashold)
                    {
                        proofRaw = MathUtility.TransformValueToScale(proofRaw, ScoreSet.PROOF_FLOOR, proofRawCeil, -(ScoreSet.NORMALIZED_SCALE_CEILING / 2), 0);
                    }
                    else
                    {
                        proofRaw = MathUtility.TransformValueToScale(proofRaw, proofRawThreashold, proofRawCeil, 0, ScoreSet.NORMALIZED_SCALE_CEILING);
                    }

                    entries.Add(new SeriesEntry("Potency", proofRaw));

                    m_CharacterEntries = new ObservableCollection<SeriesEntry>(entries);
                }
                return m_CharacterEntries;
            }
        }

        public ObservableCollection<SeriesEntry> FlavorEntries
        {
            get
            {
                if (m_FlavorEntries == null)
                {
                    // Builds twelve flavor series from a separately constrained copy, each value
                    // passed through GetRoundFloat(1).
                    ScoreSet tempScoreSet = new ScoreSet(Drink.ScoreSet);
                    tempScoreSet.Constrain();
                    List<SeriesEntry> entries = new List<SeriesEntry>();

                    entries.Add(new SeriesEntry("Sweet", tempScoreSet.GetScore(ScoreSet.TAG_SWEET).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Bitter", tempScoreSet.GetScore(ScoreSet.TAG_BITTER).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Sour", tempScoreSet.GetScore(ScoreSet.TAG_TART).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Fruity", tempScoreSet.GetScore(ScoreSet.TAG_FRUIT).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Citrus", tempScoreSet.GetScore(ScoreSet.TAG_CITRUS).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Herbal", tempScoreSet.GetScore(ScoreSet.TAG_HERBAL).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Savory", tempScoreSet.GetScore(ScoreSet.TAG_SAVORY).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Nutty", tempScoreSet.GetScore(ScoreSet.TAG_NUTTY).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Smokey", tempScoreSet.GetScore(ScoreSet.TAG_SMOKEY).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Creamy", tempScoreSet.GetScore(ScoreSet.TAG_CREAM).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Heat", tempScoreSet.GetScore(ScoreSet.TAG_HEAT).GetValueOrDefault().GetRoundFloat(1)));
                    entries.Add(new SeriesEntry("Cool", tempScoreSet.GetScore(ScoreSet.TAG_COOL).GetValueOrDefault().GetRoundFloat(1)));

                    // Values above 8 are clamped to 8 after rounding.
                    foreach(var entry in entries) { if (entry.Value > 8) { entry.Value = 8; } }

                    // Sorts by value ascending, with ties ordered by label descending. Sweet 3 and
                    // Bitter 3 therefore put Sweet before Bitter.
                    m_FlavorEntries = new ObservableCollection<SeriesEntry>(entries.OrderBy(x => x.Value).ThenByDescending(x => x.Label));
                }
                return m_FlavorEntries;
            }
        }

        #endregion
        #region //Images

        public ImageSource BookmarkImage
        {
            get { return ImageLaboratory.GetBookmark(IsBookmarked); }
        }

        public ImageSource BookmarkImageList
        {
            // Returns null when the drink is not bookmarked, so list rows show no icon.
            get { return IsBookmarked ? ImageLaboratory.GetBookmark(true) : null; }
        }

        public ImageSource InStockImage
        {
            get
            {
                // Null when the user cannot make the drink, otherwise a checkmark.
                if (!Drink.UserCanCreate) { return null; }
                return ImageLaboratory.GetCheckmark(true);
            }
        }

        public ImageSource DrinkImage
        {
            // Previews build the image from the drink. Other views call GetDrink with false.
            get { return IsPreview ? ImageLaboratory.BuildDrinkImage(Drink).ImageSource : ImageLaboratory.GetDrink(Drink, false); }
        }

        public ImageSource DrinkPackIcon
        {
            get { return ImageLaboratory.GetDrinkPackIcon(Drink.DrinkPack); }
        }

        public ImageSource DrinkPackRibbon
        {
            get { return ImageLaboratory.GetDrinkPackRibbon(Drink.DrinkPack); }
        }
        #endregion
        #region //Commands

        public ICommand OnViewPreviewClickCommand { get; }

        public ICommand OnViewDetailsClickCommand { get; }

        public ICommand OnEditNotesClickCommand { get; }
        #endregion
        #endregion
        #region //Constructors

        public RecipeViewModel(IDrink drink)
        {
            Drink = drink;
            // New view models start visible.
            m_IsVisible = true;
            
            // Each command wraps a private handler that runs on this instance.
            OnViewPreviewClickCommand = new Command(() => OnViewPreviewClick());
            OnViewDetailsClickCommand = new Command(() => OnViewDetailsClick());
            OnEditNotesClickCommand = new Command(() => OnEditNotesClick());
        }

        #endregion
        #region //Command Behaviors

        private void OnViewPreviewClick()
        {
            // The popup receives this view model itself, so it binds to the same cached
            // collections.
            PopupNavigation.Instance.PushAsync(new RecipePreviewPopup(this));
        }

        private async void OnViewDetailsClick()
        {
            // Assumes MainPage is a RootPage. Any other page type makes this cast throw
            // InvalidCastException.
            var detailPage = ((RootPage)Application.Current.MainPage).Detail;
            bool lastPageIsRecipeDetails = false;
            // Checks whether a details page is already on top, so it can be swapped out rather
            // than stacked.
            if (detailPage.Navigation.NavigationStack.Count > 0)
            {
                var lastPage = detailPage.Navigation.NavigationStack[detailPage.Navigation.NavigationStack.Count - 1];
                lastPageIsRecipeDetails = lastPage is RecipeDetailsPage;
            }
            // On Android the details page is pushed first and open popups are closed afterwards.
            // Other platforms close popups first and then swap the page.
            if (Device.RuntimePlatform == "Android")
            {
                // The existing details page is popped without animation and without awaiting, then
                // the new one is pushed.
                if (lastPageIsRecipeDetails) { detailPage.Navigation.PopAsync(false); }
                await detailPage.Navigation.PushAsync(new RecipeDetailsPage(this));

                if (PopupNavigation.Instance.PopupStack.Count > 0) { await PopupNavigation.Instance.PopAllAsync(true); }
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0) { await PopupNavigation.Instance.PopAllAsync(true); }

                if (lastPageIsRecipeDetails) { detailPage.Navigation.PopAsync(false); }
                await detailPage.Navigation.PushAsync(new RecipeDetailsPage(this));
            }
        }
        private async void OnEditNotesClick()
        {
            RecipeNotesEditorPopup popup = new RecipeNotesEditorPopup(Drink);
            // The editor receives the drink itself and edits its user data notes.
            await PopupNavigation.Instance.PushAsync(popup);

            // Waits until the popup reports that it closed. The result value is not used
            // afterwards.
            var result = await popup.PopupClosedResult.Task;

            // All three note properties are raised after any close, so the views reread the notes
            // whether or not they changed.
            OnPropertyChanged(nameof(Notes));
            OnPropertyChanged(nameof(HasNotes));
            OnPropertyChanged(nameof(MissingNotes));
        }
        #endregion
    }
}
