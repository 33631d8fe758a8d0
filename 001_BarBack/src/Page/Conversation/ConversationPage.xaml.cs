/*
 * Filters the full drink collection by name order through an AddInclusiveOwned filter and hands
 * the result to a view model used as the binding context. Each time the page appears it stores the
 * current time, then starts the view model's conversation.
 */
using BarBack.Core.Drink;
using BarBack.Core.Drink.Filter;
using BarBack.Utility;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Conversation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationPage : ContentPage
    {
        private ConversationPageViewModel PageViewModel { get; set; }

        public ConversationPage()
        {
            DrinkFilter drinkFilter = new DrinkFilter();

            drinkFilter.AddInclusiveOwned();

            DrinkCollection drinkCollection = drinkFilter
                .Filter(DrinkCollection.All().OrderByName());

            PageViewModel = new ConversationPageViewModel(
                drinkCollection);

            // The binding context is set before InitializeComponent, so XAML bindings resolve
            // against the view model when they load.
            BindingContext = PageViewModel;

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            PersistentUtility.SetLastAskTheBarBack(DateTime.Now);

            // ScrollView and BottomElement are XAML-named elements that the constructor's
            // InitializeComponent already created.
            PageViewModel.BeginConversation(ScrollView, BottomElement);
        }
    }
}
