/*
 * Shows a loading page that blocks the back button and, unless animation is off or energy saver is
 * on, spins an icon and rains randomly sized, tilted drink images down the screen. Both loops
 * start in OnAppearing and stop via the shared token source cancelled in OnDisappearing. Each
 * drink is added on the main thread, animated, then removed with its generated image file deleted.
 */
using System.Threading;
using System.Threading.Tasks;
using BarBack.Laboratory.Image;
using BarBack.Laboratory.Personal;
using BarBack.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BarBack.Page.Load {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingPage : ContentPage {
		/// <summary>
		/// Loops check this only between iterations, so a running spin or fall completes after
		/// cancellation.
		/// </summary>
		private readonly CancellationTokenSource AnimationTokenSource = new CancellationTokenSource();
		private bool Animate { get; }

		public string Message {
			set {
				// Null or empty text hides the label entirely.
				LoadingMessage.Text = value ?? string.Empty;
				LoadingMessage.IsVisible = !string.IsNullOrEmpty(value);
			}
		}

		public LoadingPage(bool animate = true) {
			// Energy saver overrides the caller's request, so animation stays off even when
			// animate is true.
			Animate = animate && Battery.EnergySaverStatus != EnergySaverStatus.On;
			InitializeComponent();
		}

		public LoadingPage(string message, bool animate = true) : this(animate) {
			Message = message;
		}

		protected override void OnAppearing() {
			if (Animate) {
				AnimateIcon();
				AnimateRain();
			}
		}

		protected override bool OnBackButtonPressed() {
			// Returning true swallows the back press so the user cannot leave while loading.
			return true;
		}

		protected override void OnDisappearing() {
			AnimationTokenSource.Cancel();
		}

		private async void AnimateIcon() {
			while (!AnimationTokenSource.IsCancellationRequested) {
				await Image.RotateTo(720, 2000, Easing.SinInOut);
				// Resetting to 0 lets the next RotateTo(720) spin two full turns again.
				Image.Rotation = 0;
			}
		}

		private async void AnimateRain() {
			while (!AnimationTokenSource.IsCancellationRequested) {
				// Not awaited, so drinks overlap; a new one starts every 500–1000 ms.
				Task.Run(async () => {
					if (!Xamarin.Forms.Application.Current.Resources.TryGetValue("DOUBLE_SIZE_IMAGE_SMALL", out object height)) {
						height = 50d;
					}
					if (!Xamarin.Forms.Application.Current.Resources.TryGetValue("DOUBLE_SIZE_IMAGE_SMALL", out object width)) {
						width = height;
					}

					var drink = new Image { HeightRequest = (double) height, WidthRequest = (double) width, Rotation = MathUtility.GetRandomInt(-45, 45) };
					float scale = MathUtility.GetRandomFloat(0.5f, 1.75f);
					drink.ScaleX = scale;
					drink.ScaleY = scale;

					var source = ImageLaboratory.BuildDrinkImage(PersonalLaboratory.CreateRandomDrinkImage());
					drink.Source = source.ImageSource;

					// Proportional x beyond 0–1 lets drinks start partly off either edge.
					float xPos = MathUtility.GetRandomFloat(-0.3f, 1.3f);

					Device.BeginInvokeOnMainThread(() => {
						ParentLayout.Children.Add(
							drink,
							new Rectangle(xPos, -0.5, (double) height, (double) width),
							AbsoluteLayoutFlags.PositionProportional
						);
					});

					int rotate = MathUtility.GetRandomInt(-360, 360);
					int rotateDuration = MathUtility.GetRandomInt(8000, 12000);
					int translateDuration = MathUtility.GetRandomInt(6000, 10000);
					// Falling 1.5 screen heights carries the drink fully off screen before
					// removal.
					await Task.WhenAll(
						drink.RotateTo(rotate, (uint) rotateDuration),
						drink.TranslateTo(xPos, DisplayLaboratory.ScreenHeight * 1.5f, (uint) translateDuration)
					);

					Device.BeginInvokeOnMainThread(() => {
						ParentLayout.Children.Remove(drink);
						ImageLaboratory.DeleteDrinkImage(source.Folder, source.FileName);
					});
				});

				await Task.Delay(MathUtility.GetRandomInt(500, 1000));
			}
		}
	}
}
