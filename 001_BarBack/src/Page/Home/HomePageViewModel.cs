using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Common.Adapter;
using BarBack.Common.Enum;
using BarBack.Common.ViewModel;
using BarBack.Laboratory.Personal;
using BarBack.Storage;
using BarBack.Page.Conversation;
using BarBack.Page.Inventory;
using BarBack.Page.Recipe;
using BarBack.Page.Root;
using BarBack.Page.Store;
using BarBack.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace BarBack.Page.Home
{

    /// <summary>
    /// A viewmodel representing a stateful view of a 'Home' page. This holds logic
    /// relevant to all given platforms.
    /// </summary>
    public class HomePageViewModel : BaseViewModel, IDrinkPackStoreFront
    {
        // The maximum size of the collection of information which primarily drives the front-page
        public static int COLLECTION_SIZE_MAX = 10;

        // The minimum amount of drink pack content to show on the front-page.
        public static int DRINK_PACK_HIGHLIGHT_SIZE_MIN = 5;

        // The amount of days to be inactive in the inventory before a reminder to update inventory is delivered.
        public static int REMINDER_DAYS_INVENTORY_UPDATE = 14;

        // The amount of days to be inactive with chat before taking the BarBack for suggestions
        public static int REMINDER_DAYS_ASK_THE_BARBACK = 28;

        // The amount of days to be inactive without a drink pack before reminding the user to buy one
        public static int REMINDER_DAYS_DRINK_PACK = 28;

        #region Data

        // (Static) The welcome header
        private string m_WelcomeHeader;

        // (Static) The welcome text
        private string m_WelcomeText;

        // (Dynamic) The drink pack with the newest timestamp
        private PackViewModel m_RelevantDrinkPack = null;

        // (Dynamic) The 'Drink of the Day' - a quick showcase of one of the many different drinks
        // in the application.
        private RecipeViewModel m_DrinkOfTheDay = null;

        // (Dynamic) A collection of various recent reminders based on some user behavior
        private ObservableCollection<ReminderViewModel> m_Reminders = null;

        // (Dynamic) A collection of drink packs to showcase
        private ObservableCollection<PackViewModel> m_DrinkPackHighlights = null;
        #endregion

        #region Property
        /// <summary>
        /// (Dynamic) Gets and sets a drink pack which holds the newest timestamp
        /// </summary>
        private PackViewModel RelevantDrinkPack
        {
            get
            {
                return m_RelevantDrinkPack;
            }
            set
            {
                // Skipping an unchanged value avoids raising the four dependent notifications for
                // nothing.
                if (m_RelevantDrinkPack == value) return;

                SetProperty(ref m_RelevantDrinkPack, value);
                // These properties are computed from RelevantDrinkPack and have no backing fields.
                // Without these notifications, bindings would keep showing the previous pack.
                OnPropertyChanged("RelevantDrinkPackTitle");
                OnPropertyChanged("RelevantDrinkPackBannerImage");
                OnPropertyChanged("RelevantDrinkPackSubdescription");
                OnPropertyChanged("HasRelevantDrinkPack");
            }
        }

        /// <summary>
        /// (Static) Gets and sets the top header (in a larger font) to welcome the user of the application.
        /// </summary>
        public string WelcomeHeader
        {
            get
            {
                return m_WelcomeHeader;
            }
            set
            {
                SetProperty(ref m_WelcomeHeader, value);
            }
        }

        /// <summary>
        /// (Static) Gets and sets the text (in a normal font) to welcome the user of the application.
        /// </summary>
        public string WelcomeText
        {
            get
            {
                return m_WelcomeText;
            }
            set
            {
                SetProperty(ref m_WelcomeText, value);
            }
        }

        /// <summary>
        /// (Dynamic) Gets the RelevantDrinkPack's title.
        /// </summary>
        public string RelevantDrinkPackTitle
        {
            get
            {
                if (RelevantDrinkPack != null)
                {
                    return RelevantDrinkPack.DrinkPack.IsNew
                        ? "Out now"
                        : "Hot right now";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// (Dynamic) Gets the RelevantDrinkPack's image used for the banner
        /// </summary>
        public ImageSource RelevantDrinkPackBannerImage
        {
            get
            {
                return RelevantDrinkPack?.BannerImage;
            }
        }


        /// <summary>
        /// (Dynamic) Gets the RelevantDrinkPack's subdescription
        /// </summary>
        public string RelevantDrinkPackSubdescription
        {
            get
            {
                if (RelevantDrinkPack != null
                    && RelevantDrinkPack.HasSubdescription)
                {
                    return RelevantDrinkPack.Subdescription;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// (Dynamic) Gets whether or not the front page has a relevant drink pack. This might be false if the user
        /// has purchased all of the drink packs.
        /// </summary>
        public bool HasRelevantDrinkPack
        {
            get
            {
                return RelevantDrinkPack != null;
            }
        }

        /// <summary>
        /// (Dynamic) Gets and sets a collection of various recent reminders based on some user behavior.
        /// </summary>
        public ObservableCollection<ReminderViewModel> Reminders
        {
            get
            {
                return m_Reminders;
            }
            set
            {
                SetProperty(ref m_Reminders, value);
                OnPropertyChanged("HasReminders");
            }
        }

        /// <summary>
        /// (Dynamic) Gets whether or not there is any active reminders to show.
        /// </summary>
        public bool HasReminders
        {
            get
            {
                return Reminders != null
                    && Reminders.Count > 0;
            }
        }

        /// <summary>
        /// (Dynamic) Gets and sets the 'Drink Of The Day' - a drink which is generated day by day and is a relevant recommendation
        /// in terms of how it uses the drink preferences and difficulty level.
        /// </summary>
        private RecipeViewModel DrinkOfTheDay
        {
            get
            {
                return m_DrinkOfTheDay;
            }
            set
            {
                SetProperty(ref m_DrinkOfTheDay, value);
                OnPropertyChanged("DrinkOfTheDayDrinkImage");
                OnPropertyChanged("DrinkOfTheDaySummary");
                OnPropertyChanged("HasDrinkOfTheDay");
            }
        }


        /// <summary>
        /// (Dynamic) Gets the DrinkOfTheDay's drink image
        /// </summary>
        public ImageSource DrinkOfTheDayDrinkImage
        {
            get
            {
                return DrinkOfTheDay?.DrinkImage;
            }
        }

        /// <summary>
        /// (Dynamic) Gets and sets a reasonable summary string to describe why the DrinkOfTheDay was chosen - i.e
        /// - How many ingredients I have.
        /// - The type of category.
        /// </summary>
        public string DrinkOfTheDaySummary
        {
            get;
            private set;
        }

        /// <summary>
        /// (Dynamic) Gets whether or not a DrinkOfTheDay exists.
        /// </summary>
        public bool HasDrinkOfTheDay
        {
            get
            {
                return DrinkOfTheDay != null;
            }
        }

        /// <summary>
        /// (Static) Gets the 'sub-label' of the 'Explore Recipe Book' button. This might be dynamic in the future, depending
        /// on how many new recipes have been released (IF ANY).
        /// </summary>
        public string ExploreRecipeBookLabel
        {
            get
            {
                return PersonalLaboratory.GetRecipeBookButtonSubtext();
            }
        }

        /// <summary>
        /// (Static) Gets the 'sub-label' of the 'Explore Inventory' button. This might be dynamic in the future, depending
        /// on how many drinks are in the user's collection (as opposed to drink packs).
        /// </summary>
        public string ExploreInventoryLabel
        {
            get
            {
                return PersonalLaboratory.GetInventoryButtonSubtext();
            }
        }


        /// <summary>
        /// (Static) Gets the 'sub-label' of the 'Ask The Barback' button.
        /// </summary>
        public string ExploreAskTheBarBackLabel
        {
            get
            {
                return PersonalLaboratory.GetAskTheBarBackButtonSubtext();
            }
        }


        /// <summary>
        /// (Static) Gets the 'sub-label' of the 'Store' button.
        /// </summary>
        public string ExploreStoreLabel
        {
            get
            {
                return PersonalLaboratory.GetStoreButtonSubtext();
            }
        }


        /// <summary>
        /// (Static) Gets and sets a quote which represents this week's bar quote.
        /// </summary>
        public string Quote
        {
            get;
            private set;
        }

        /// <summary>
        /// (Static) Gets and sets the author of the bar quote.
        /// </summary>
        public string QuoteAuthor
        {
            get;
            private set;
        }

        /// <summary>
        /// (Static) Gets whether or not we have a valid bar quote.
        /// </summary>
        public bool HasQuote
        {
            get
            {
                return !string.IsNullOrEmpty(Quote);
            }
        }

        /// <summary>
        /// (Static) Gets and sets a collection of Drink Packs that represent the 'highlighed' drink packs in the home screen
        /// of the application.
        /// </summary>
        public ObservableCollection<PackViewModel> DrinkPacksHighlight
        {
            get
            {
                return m_DrinkPackHighlights;
            }
            set
            {
                SetProperty(ref m_DrinkPackHighlights, value);
                OnPropertyChanged("HasDrinkPacksHighlight");
            }
        }

        /// <summary>
        /// (Static) Gets whether or not there are drink packs highlighed. This may be false if all drink packs
        /// are owned by the user.
        /// </summary>
        public bool HasDrinkPacksHighlight
        {
            get
            {
                return DrinkPacksHighlight != null
                    && DrinkPacksHighlight.Count > 0;
            }
        }


        /// <summary>
        /// (Static) Gets a command to be called when the RelevantDrinkPack has been clicked. (within the entire widget)
        /// </summary>
        public ICommand OnRelevantDrinkPackClickCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// (Static) Gets a command to be called when the 'Drink of the day' has been clicked. (within the entire widget)
        /// </summary>
        public ICommand OnDrinkOfTheDayClickCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// (Static) Gets a command to be called when the 'Recipe Book' has been clicked.
        /// </summary>
        public ICommand OnRecipeBookClickCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// (Static) Gets a command to be called when the 'Inventory' has been clicked.
        /// </summary>
        public ICommand OnInventoryClickCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// (Static) Gets a command to be called when 'Ask the BarBack' has been clicked.
        /// </summary>
        public ICommand OnAskTheBarBackClickCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// (Static) Gets a command to be called when the 'Store' button has been clicked.
        /// </summary>
        public ICommand OnStoreClickCommand
        {
            get;
            private set;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs a new <c>HomePageViewModel</c>
        /// </summary>
        public HomePageViewModel()
        {
            // Static data goes first. BuildLiveData then rebuilds the drink of the day only when
            // this first attempt produced none.
            BuildStaticData();
            BuildLiveData();
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Corresponds to the RelevantDrinkPack widget, this navigates to the corresponding 
        /// store front page when clicked.
        /// </summary>
        private void OnRelevantDrinkPackClick()
        {
            // The command only exists after BuildDrinkPacks found a relevant pack, and this
            // handler relies on that pack being set.
            RelevantDrinkPack.OnViewDetailsClickCommand.Execute(null);
        }


        /// <summary>
        /// Corresponds to the DrinkOfTheDay widget, attempting to render a recipe card or showing a page
        /// for an in-depth experience of a recipe.
        /// </summary>
        private void OnDrinkOfTheDayClick()
        {
            DrinkOfTheDay.OnViewPreviewClickCommand.Execute(null);
        }

        /// <summary>
        /// Corresponds to the 'Recipe Book' button, rediercting to the table of contents page.
        /// </summary>
        private void OnRecipeBookClick()
        {
            ((RootPage)Application.Current.MainPage).RedirectToPage(typeof(RecipeTableOfContentsPage), true);
        }


        /// <summary>
        /// Corresponds to the 'Inventory' button, redirecting to the hub page
        /// for the inventory
        /// </summary>
        private void OnInventoryClick()
        {
            ((RootPage)Application.Current.MainPage).RedirectToPage(typeof(InventoryPage), false);
        }


        /// <summary>
        /// Corresponds to the 'Ask the barback' button, redirecting to the chat screen
        /// </summary>
        private void OnAskTheBarBackClick()
        {
            NavigateToPage(new ConversationPage());
        }


        /// <summary>
        /// Corresponds to the 'Store' button, redirecting to the store page
        /// </summary>
        private void OnStoreClick()
        {
            NavigateToPage(new StorePage());
        }
        #endregion


        #region Base Overrides

        /// <summary>
        /// Overrides the base to add accomdations for considering static data
        /// has already been loaded.
        /// </summary>
        public override void Refresh()
        {
            // Static data, meaning the quote and the buttons, stays as built in the constructor.
            // The image notification is raised even when DrinkOfTheDay itself is unchanged, so the
            // binding re-reads it.
            BuildLiveData();
            OnPropertyChanged("DrinkOfTheDayDrinkImage");
        }
        #endregion

        #region IDrinkPackStoreFront

        /// <summary>
        /// Event listener for acquisition of a drink pack. Home page considers two different
        /// cases:
        /// 1) The drink pack acquired is the relevant drink pack.
        /// 2) The drink pack acquired is one of the highlighted drink packs.
        /// </summary>
        public void OnPackAcquired(PackViewModel drinkPack)
        {
            // A null pack is ignored.
            if (drinkPack == null)
                return;

            // The relevant pack is matched by ContextKey, so a different PackViewModel for the
            // same pack still matches. The highlight branch uses Contains, which relies on
            // PackViewModel equality. Only one branch runs, since BuildDrinkPacks keeps the
            // relevant pack out of the highlights.
            if (HasRelevantDrinkPack
                && drinkPack.DrinkPack.ContextKey == RelevantDrinkPack.DrinkPack.ContextKey)
            {
                RelevantDrinkPack = null;
                OnPropertyChanged("HasRelevantDrinkPack");
            }
            else if (HasDrinkPacksHighlight
                && DrinkPacksHighlight.Contains(drinkPack))
            {
                DrinkPacksHighlight.Remove(drinkPack);
                OnPropertyChanged("HasDrinkPacksHighlight");
            }
        }

        #endregion
        #region Build
        /// <summary>
        /// Builds static data, dynamic data that still only changes once a day (such as 'Drink of the day'),
        /// and any data which is thought to only receive updates when the user is introduced back to the 
        /// application.
        /// </summary>
        private void BuildStaticData()
        {
            // Constructs the complete drink list (i.e - DIfficulty:All).
            DrinkFilter filter = new DrinkFilter();
            filter.AddExclusiveCustomRecipe();
            filter.AddInclusiveOwned();
            DrinkCollection drinkCollection = filter.Filter(DrinkCollection.All());

            // Builds various micro-pieces of information
            BuildDrinkOfTheDay(drinkCollection);
            BuildQuote();
            BuildButtons();
        }


        /// <summary>
        /// Builds data which changes in real time.
        /// </summary>
        private void BuildLiveData()
        {
            BuildWelcome();
            // Drink packs must be built before the reminders, because reminder #3 reads
            // DrinkPacksHighlight.Count.
            BuildDrinkPacks();
            BuildReminders();

            // This is now a quick fix for users who download new content that will invalidate the Drink of the day.
            if (!HasDrinkOfTheDay)
            {
                // Constructs the complete drink list (i.e - Difficulty:All).
                DrinkFilter filter = new DrinkFilter();
                filter.AddExclusiveCustomRecipe();
                filter.AddInclusiveOwned();
                DrinkCollection drinkCollection = filter.Filter(DrinkCollection.All());
                BuildDrinkOfTheDay(drinkCollection);
            }
        }


        /// <summary>
        /// Builds the welcome header and text label
        /// </summary>
        private void BuildWelcome()
        {
            // Retrieves a welcome message
            PersonalText message = PersonalLaboratory.GenerateWelcomeMessage();

            // Assigns the properties
            WelcomeHeader = message.Text;
            WelcomeText = message.Subtext;
        }


        /// <summary>
        /// Builds the bar quote that corresponds to the current week of the year.
        /// </summary>
        private void BuildQuote()
        {
            int index = DateUtility.GetWeekOfYear(DateTime.Now);
            // Clamps the week index to at most 53 and turns negatives into 1. For example, -1
            // becomes 1 and 60 becomes 53.
            index = index < 0 ? 1 : (index > 53 ? 53 : index);

            BarBackQuote query = new BarBackQuote(index); // Each week of the year has a corresponding quote
            // When no quote matches, Quote keeps its previous value, so a first build leaves
            // HasQuote false.
            BarBackQuote model = FlyweightManager.GetBarBackFlyweight<BarBackQuote>().GetByObject(query).FirstOrDefault();

            if (model != null)
            {
                // The quote is wrapped in double quotes and the author is prefixed with "- " for
                // display.
                Quote = "\"" + model.Text + "\"";
                QuoteAuthor = "- " + model.Author;
            }
        }


        /// <summary>
        /// Builds possible front-page reminders. Reminders represent the user's history
        /// in terms of previous experiences and hints/recomendations to the app.
        /// </summary>
        private void BuildReminders()
        {
            List<ReminderViewModel> reminders = new List<ReminderViewModel>();

            // Reminder #1 - Trigger the reminder if the inventory hasn't been updated and the user is still using the app.
            if (PreferenceManager.RemindInventoryNeedsUpdate)
            {
                DateTime inventoryUpdate = PersistentUtility.GetLastInventoryUpdate();
                // TimeSpan.Days truncates to whole days, and the check is strictly greater. For
                // example, 14 days and 23 hours gives 14 and no reminder, while 15 days shows it.
                int days = (DateTime.Now - inventoryUpdate).Days;

                if (days > REMINDER_DAYS_INVENTORY_UPDATE)
                {
                    ReminderViewModel model = new ReminderViewModel("Refresh the inventory", $"The inventory hasn't been updated in {days} days");
                    // Dismissing resets the stored timestamp to now, so the reminder stays away
                    // until the threshold passes again. It removes itself from whichever Reminders
                    // collection is current at that moment.
                    model.OnDismissCommand = new Command
                    (
                        execute: () =>
                        {
                            PersistentUtility.SetLastInventoryUpdate(DateTime.Now);
                            Reminders.Remove(model);
                            OnPropertyChanged("HasReminders");
                        }
                    );
                    // Clicking navigates first and then dismisses, so acting on a reminder also
                    // counts as acknowledging it.
                    model.OnClickCommand = new Command
                    (
                        execute: () =>
                        {
                            OnInventoryClickCommand.Execute(null);
                            model.OnDismissCommand.Execute(null);
                        }
                    );
                    reminders.Add(model);
                }
            }

            // Reminder #2 - Trigger the reminder if the user hasn't used Ask the BarBack in a while.
            if (PreferenceManager.RemindUseAskTheBarBack)
            {
                DateTime chat = PersistentUtility.GetLastAskTheBarBack();

                if ((DateTime.Now - chat).Days > REMINDER_DAYS_ASK_THE_BARBACK)
                {
                    ReminderViewModel model = new ReminderViewModel("Chat with the BarBack", "Find your next favorite cocktail");
                    model.OnDismissCommand = new Command
                    (
                        execute: () =>
                        {
                            PersistentUtility.SetLastAskTheBarBack(DateTime.Now);
                            Reminders.Remove(model);
                            OnPropertyChanged("HasReminders");
                        }
                    );
                    model.OnClickCommand = new Command
                    (
                        execute: () =>
                        {
                            OnAskTheBarBackClickCommand.Execute(null);
                            model.OnDismissCommand.Execute(null);
                        }
                    );
                    reminders.Add(model);
                }
            }

            // Reminder #3 - Trigger the reminder if the user hasn't downloaded more drink packs
            if (PreferenceManager.RemindAcquireDrinkPack)
            {
                DateTime acquireDrinkPack = PersistentUtility.GetLastDrinkPackAcquired();

                // Besides the 28-day gap, at least 3 highlighted packs must be on offer. This
                // reads the collection BuildDrinkPacks has just built.
                if ((DateTime.Now - acquireDrinkPack).Days > REMINDER_DAYS_DRINK_PACK
                    && DrinkPacksHighlight.Count >= 3)
                {
                    ReminderViewModel model = new ReminderViewModel("Add drinks to the recipe book", "Download a drink pack and discover new cocktails");
                    model.OnDismissCommand = new Command
                    (
                        execute: () =>
                        {
                            PersistentUtility.SetLastDrinkPackAcquired(DateTime.Now);
                            Reminders.Remove(model);
                            OnPropertyChanged("HasReminders");
                        }
                    );
                    model.OnClickCommand = new Command
                    (
                        execute: () =>
                        {
                            OnStoreClickCommand.Execute(null);
                            model.OnDismissCommand.Execute(null);
                        }
                    );
                    reminders.Add(model);
                }
            }

            // The whole collection is replaced on every build, and the setter raises HasReminders.
            Reminders = new ObservableCollection<ReminderViewModel>(reminders);
        }


        /// <summary>
        /// Builds commands that are not to be changed past the first build.
        /// </summary>
        private void BuildButtons()
        {
            // The reminder commands look these commands up when they execute, not when they are
            // created.
            OnRecipeBookClickCommand = new Command(OnRecipeBookClick);
            OnInventoryClickCommand = new Command(OnInventoryClick);
            OnAskTheBarBackClickCommand = new Command(OnAskTheBarBackClick);
            OnStoreClickCommand = new Command(OnStoreClick);
        }


        /// <summary>
        /// Builds the drink packs to showcase on the front-page of the barback. This operates
        /// on a few minor cases:
        /// 
        /// 1) If no drink packs are available, no drink packs are highlighed.
        /// 2) All pre-released drink packs are considered potential releases, meaning they are not
        /// shown on the store page and there is no client indication that they exist.
        /// 3) Out of the remaining drink packs not owned by the user, the 'relevant' drink pack is 
        /// chosen and highlighted at the top of the page.
        /// 4) Out of all remaining drink packs, a minimum is attempted to be shown but basically all
        /// other active options are fair game. Packs that are new are given higher priority.
        /// </summary>
        private void BuildDrinkPacks()
        {
            // Retrieves all drink packs from the flyweight
            List<BarBackDrinkPackContext> candidates = FlyweightManager.GetContextFlyweight<BarBackDrinkPackContext, BarBackDrinkPack>().GetAll()
                // Remove anything that isn't a drink pack
                .Where(x => x.Model.IsStoreItem)
                // Remove anything that is already owned
                .Where(x => !x.IsOwnedByUser)
                // Remove all drink packs that have not been released (to mimic that they don't exist)
                .Where(x => x.Model.IsReleased)
                // Sort in descending order (newest first)
                .OrderBy(x => x.Model.Timestamp)
                .Reverse()
                // Convert to a list for statefulness
                .ToList();

            // Now we are left with a list of all drink packs that exist on the store page already.
            // Next, we will seperate them by NEW and OLD. NEW will be a collection of things that are 
            // preferred to be shown on the front page. If there aren't enough new drink packs, there will
            // be a collection of old ones to choose from.
            List<BarBackDrinkPackContext> drinkPackNew = new List<BarBackDrinkPackContext>();
            List<BarBackDrinkPackContext> drinkPackOld = new List<BarBackDrinkPackContext>();

            foreach (BarBackDrinkPackContext model in candidates)
            {
                if (model.IsNew)
                {
                    drinkPackNew.Add(model);
                }
                else
                {
                    drinkPackOld.Add(model);
                }
            }

            // First, we will take all of the 'NEW' drink packs.
            List<BarBackDrinkPackContext> drinkPackWideSelection = new List<BarBackDrinkPackContext>(drinkPackNew);
            // needed = max(0, DRINK_PACK_HIGHLIGHT_SIZE_MIN - new count). For example, 2 new packs
            // need 3 more, while 6 new packs need none.
            int needed = DRINK_PACK_HIGHLIGHT_SIZE_MIN - drinkPackNew.Count < 0
                ? 0
                : DRINK_PACK_HIGHLIGHT_SIZE_MIN - drinkPackNew.Count;

            // The number of old packs added is random. Its lower bound is min(needed, old count)
            // and its upper bound is min(7, old count). For example, needing 3 with 10 old packs
            // gives bounds 3 and 7; with only 2 old packs, both bounds are 2.
            drinkPackWideSelection.AddRange
            (
                ArrayListUtility.SelectRandomFromList(drinkPackOld, MathUtility.GetRandomInt(Math.Min(needed, drinkPackOld.Count), Math.Min(7, drinkPackOld.Count)), false)
            );


            // Choose the relevant drink pack. This is a 'NEW' drink pack that the user does not own.
            // If there are none available, it will pick something from the remaining drink pack candidates.
            BarBackDrinkPackContext relevantPackContext = ArrayListUtility.SelectRandomFromList // There should only be 0 or 1 relevant drink pack at the most.
            (
                candidates
                .Where(x => x.Model.Type == DrinkPackType.Premium
                    && (x.IsNew || x.IsRelevant)).ToList()
            );


            // There are no drink packs available to the user? OK... fine... was actually kind of
            // difficult to come across this corner case. Needed to buy all drink packs and make sure
            // all are owned?
            if (relevantPackContext == null)
            {
                RelevantDrinkPack = null;
            }
            else
            {
                // Assigns the relevant drink pack and a corresponding callback.
                RelevantDrinkPack = StoreViewModelAdapter.ToViewModel(this, new List<BarBackDrinkPackContext>() { relevantPackContext })[0];
                // Created only here, because OnRelevantDrinkPackClick dereferences
                // RelevantDrinkPack.
                OnRelevantDrinkPackClickCommand = new Command(OnRelevantDrinkPackClick);

                // Ensures the highlighted options do not include the relevant drink pack
                if (drinkPackWideSelection != null)
                {
                    // Removes matches by Tag so the relevant pack never shows up both at the top
                    // and among the highlights.
                    drinkPackWideSelection.RemoveAll(x => x.Model.Tag.Equals(relevantPackContext.Model.Tag));
                }
            }


            // Assigns some manners of how we presenting the data
            List<PackViewModel> drinkPackViewModels = StoreViewModelAdapter.ToViewModel(this, drinkPackWideSelection);

            if (drinkPackViewModels.Count > 0)
            {
                // Only the first highlighted pack gets the IsFirstInList flag.
                drinkPackViewModels[0].IsFirstInList = true;
            }

            // Make stateful
            DrinkPacksHighlight = new ObservableCollection<PackViewModel>(drinkPackViewModels);
        }


        /// <summary>
        /// Builds the 'Drink Of The Day' and has utilities to successfully
        /// find another day if the persisted drink of the day is no longer valid
        /// because of a change to the list of drinks potentially avalable.
        /// </summary>
        private void BuildDrinkOfTheDay(DrinkCollection drinkCollection)
        {
            // Any exception from validation or lookup leaves no drink of the day. BuildLiveData
            // then retries on later refreshes.
            try
            {
                // Validate the drink of the day based on the recipe
                PersistentUtility.ValidateDrinkOfTheDay(drinkCollection);

                // Validation runs first, so the persisted pick is checked against the current
                // drink collection before it is read.
                DrinkOfTheDay = RecipeViewModelAdapter.ToViewModel(PersistentUtility.GetDrinkOfTheDay(drinkCollection));
                DrinkOfTheDaySummary = PersistentUtility.GetDrinkOfTheDaySummary();
            }
            catch (Exception)
            {
                DrinkOfTheDay = null;
            }

            // Created even when DrinkOfTheDay is null. OnDrinkOfTheDayClick dereferences it, so
            // the view should rely on HasDrinkOfTheDay.
            OnDrinkOfTheDayClickCommand = new Command(OnDrinkOfTheDayClick);

        }
        #endregion

        #region Utility
        private void NavigateToPage(Xamarin.Forms.Page p)
        {
            if (p != null)
            {
                // Runs on the main thread and is not awaited. The cast requires MainPage to be a
                // RootPage. Replacing Detail with a new NavigationPage starts a fresh navigation
                // stack.
                Device.InvokeOnMainThreadAsync(() => ((RootPage)Application.Current.MainPage).Detail = new NavigationPage(p));
            }
        }
        #endregion
    }
}
