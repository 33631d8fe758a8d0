/*
 * Plays a pack-opening animation in a popup and signals its end through the AnimationComplete
 * task, which callers can await. OnAppearing runs the closed-pack shake and scale together, then
 * swaps the closed image for the open front and back images. It then runs the message, drink and
 * button animations in parallel and waits up to 2.5 seconds. A shared CancellationTokenSource,
 * cancelled when the popup disappears, lets the loops stop early. Complete ensures the result is
 * set only once, whether the end comes from the timer, a click or disappearing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using BarBack.Page.Store;
using BarBack.Page.Recipe;
using BarBack.Utility;

namespace BarBack.Page.Store
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class StorePackAcquiredPopup : PopupPage
    {
        private CancellationTokenSource AnimationTokenSource { get; set; }
        private List<RecipeViewModel> Recipes { get; set; }
        /// <summary>
        /// Always resolves to true, so callers read WasClicked to tell a click apart from the
        /// timeout or the popup closing.
        /// </summary>
        public TaskCompletionSource<bool> AnimationComplete;
        /// <summary>
        /// Guards against a second SetResult, which TaskCompletionSource rejects with an
        /// InvalidOperationException.
        /// </summary>
        private bool AnimationCompleteResultHasValue { get; set; }

        public ICommand OnClickCommand { get; }

        public bool WasClicked { get; set; }

        public StorePackAcquiredPopup(PackViewModel packViewModel)
        {
            AnimationTokenSource = new CancellationTokenSource();
            AnimationComplete = new TaskCompletionSource<bool>();

            // Copied into a list so AnimateDrinks can index recipes by position.
            Recipes = packViewModel.Recipes.ToList();

            OnClickCommand = new Command(OnClick);

            // Bindings in the page's XAML resolve against this page's own public members, such as
            // OnClickCommand.
            BindingContext = this;

            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            await Task.WhenAll(
                AnimateClosedPackShake(),
                AnimateClosedPackScale()
            );

            // Cancellation during the shake means the popup has already disappeared, so the
            // open-pack stage is skipped.
            if (AnimationTokenSource.IsCancellationRequested)
            {
                Complete();
                return;
            }

            PackClosedImage.IsVisible = false;
            PackOpenFrontImage.IsVisible = true;
            PackOpenBackImage.IsVisible = true;

            await Task.WhenAll(
                AnimateMessage(),
                AnimateDrinks(),
                AnimateButton()
            );

            // wait till animations are done, could be an exit early so need to break that means
            // always wait 2.5 but can bail early at 250 ms increments
            for (int i = 0; i < 10; i++)
            {
                if (AnimationTokenSource.IsCancellationRequested) {
                    Complete();
                    return;
                }
                
                await Task.Delay(250);
            }
            
            Complete();
        }

        protected override void OnDisappearing()
        {
            // Completing here keeps awaiting callers from hanging when the popup closes
            // mid-animation.
            AnimationTokenSource.Cancel();
            Complete();
        }

        #region Animations
        private static int SHAKE_DURATION = 125;
        private static int SHAKE_COUNT = 12;
        async Task<bool> AnimateClosedPackShake()
        {
            // For i from 0 to 11, rot is 2, 4, … 24 and dir alternates, so the pack swings to 2,
            // -4, 6 … -24 degrees, 125 ms per swing.
            for (int i = 0; i < SHAKE_COUNT && !AnimationTokenSource.IsCancellationRequested; i++) {                
                int dir = (i%2 == 0) ? 1 : -1;
                int rot = (i+1) * 2;

                await PackClosedImage.RotateTo(rot * dir, (uint)SHAKE_DURATION);
            }

            // Snaps the pack back upright after the last swing of -24 degrees.
            PackClosedImage.Rotation = 0;

            return true;
        }

        async Task<bool> AnimateClosedPackScale()
        {
            // 125 * (12 / 2) = 750 ms: the wait covers the first half of the shake, and the scale
            // to 1.35 fills the second half, so both end together.
            int scaleDuration = SHAKE_DURATION * (SHAKE_COUNT / 2);
            
            await Task.Delay(scaleDuration);

            await PackClosedImage.ScaleTo(1.35, (uint)scaleDuration);

            return true;
        }

        async Task<bool> AnimateDrinks()
        {
            object imageSize;
            // Falls back to 50 if the resource is missing; the double casts below need the
            // resource to be a boxed double.
            if (!Application.Current.Resources.TryGetValue("DOUBLE_SIZE_IMAGE_SMALL", out imageSize))
            {
                imageSize = 50d;
            }

            object imageWidth;
            if (!Application.Current.Resources.TryGetValue("DOUBLE_SIZE_IMAGE_SMALL", out imageWidth))
            {
                imageWidth = imageSize;
            }

            // spacing of drinks throwback
            int delay = 150;
            double width = ImageLayout.Width;
            double height = ImageLayout.Height;
            // Half the layout width, so a 400-wide layout gives drinks a random horizontal drift
            // within ±200.
            float xPosRange = (float)(width - (width * 0.5));

            for (int i = 0; i < Recipes.Count && !AnimationTokenSource.IsCancellationRequested; i++)
            {
                var recipe = Recipes[i];

                // Each drink is animated in an unawaited background task, so the loop only paces
                // the start times and AnimateDrinks can return before the drinks land.
                var task = Task.Run(async () => {
                    
                    var image = new Image {
                        HeightRequest = (double)imageSize,
                        WidthRequest = (double)imageWidth,
                        Source = recipe.DrinkImage,
                        ScaleX = 0,
                        ScaleY = 0,
                    };

                    // Adding to the layout is marshalled to the main thread; the drink starts at
                    // 50% across and 70% down.
                    Device.BeginInvokeOnMainThread( () => 
                        ImageLayout.Children.Add (image, new Rectangle(0.5, 0.7, (double)imageSize, (double)imageWidth), AbsoluteLayoutFlags.PositionProportional)
                    );

                    float xPos = MathUtility.GetRandomFloat(-xPosRange, xPosRange);
                    
                    var toRot = MathUtility.GetRandomInt(-360, 360);
                    var rotDuration = MathUtility.GetRandomInt(1000, 1500);
                    await Task.WhenAll(
                        image.ScaleXTo(1, 300),
                        image.ScaleYTo(1, 300),
                        image.TranslateTo(xPos, -height, 750),
                        // delayed action
                        Task.Run(async () => {
                            // want to add delay because
                            // concurrency issues if we don't
                            await Task.Delay(50);
                            // Not awaited, so the 1000–1500 ms spin can outlast the Task.WhenAll
                            // above.
                            image.RotateTo(toRot, (uint)rotDuration);
                        })
                    );
                });
                
                // The gap starts at 150 ms and shrinks by 1 ms per drink, never below 50: drink 0
                // waits 150 ms, drink 10 waits 140 ms, and from drink 100 onward 50 ms.
                int d = 50;
                if (delay-i > d) d = delay-i;
                await Task.Delay(d);
            }

            return true;
        }

        async Task<bool> AnimateMessage()
        {
            await Task.Delay(100);
            
            // Flattening before showing the message makes it grow from its vertical centre.
            Message.ScaleY = 0;
            Message.AnchorY = 0.5;
            Message.IsVisible = true;

            await Message.ScaleYTo(1, 500);

            return true;
        }

        async Task<bool> AnimateButton()
        {
            await Task.Delay(800);

            Button.AnchorY = 0.5;
            Button.AnchorX = 0.5;
            Button.ScaleX = 1;

            await Button.ScaleYTo(1, 100);

            Button.ScaleY = 1;
            Button.ScaleX = 1;

            return true;
        }

        void OnClick()
        {
            // Set before Complete so code resumed by AnimationComplete sees the click.
            WasClicked = true;

            Complete();
        }

        void Complete()
        {
            // Later calls from the timer, OnDisappearing or a repeated click stop here.
            if(AnimationCompleteResultHasValue) {
                return;
            }

            AnimationCompleteResultHasValue = true;
            AnimationComplete.SetResult(true);
        }
        #endregion
    }
}
