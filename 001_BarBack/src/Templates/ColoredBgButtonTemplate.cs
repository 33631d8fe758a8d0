/*
 * A tappable rounded frame holding a centered white bold label, with three bindable properties.
 * Text is copied into the label and IsActive recolors the frame, each through its propertyChanged
 * callback. A tap on the frame runs Command with a null parameter. The constructor must build the
 * label and frame before UpdateColor or either callback touches them. Colors come from
 * Application.Current.Resources by key, so the application and its resources must exist before the
 * control is created.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace BarBack.Templates
{
    /// <summary>
    /// A button drawn as a colored frame with a centered text: blue when active, grey otherwise.
    /// A tap runs Command.
    /// </summary>
    public class ColoredBgButtonTemplate : ContentView
    {
        /// <summary>
        /// The callback writes the label directly; the default string.Empty fires no change, so the
        /// label keeps its own initial empty text.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ColoredBgButtonTemplate), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((ColoredBgButtonTemplate)bindable).m_Label.Text = (string)newValue);

        public static readonly BindableProperty IsActiveProperty =
            BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(ColoredBgButtonTemplate), false,
                propertyChanged: (bindable, oldValue, newValue) => ((ColoredBgButtonTemplate)bindable).UpdateColor());

        /// <summary>
        /// No callback is needed: Command is read at tap time, so a command bound later takes
        /// effect on the next tap.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ColoredBgButtonTemplate), null);

        private readonly Label m_Label;
        private readonly Frame m_Frame;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public ColoredBgButtonTemplate()
        {
            m_Label = new Label
            {
                FontFamily = "Nunito-Bold",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)Application.Current.Resources["COLOR_WHITE"]
            };

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) =>
            {
                // CanExecute is asked with the same null parameter that Execute gets; a false
                // answer turns the tap into a no-op.
                if (Command != null && Command.CanExecute(null))
                {
                    Command.Execute(null);
                }
            };

            m_Frame = new Frame
            {
                Padding = 0,
                HasShadow = false,
                CornerRadius = 10,
                Content = m_Label
            };
            // The recognizer sits on the frame, so a tap on the label inside it counts too.
            m_Frame.GestureRecognizers.Add(tapGesture);

            Content = m_Frame;
            // Needed because the default IsActive of false never fires propertyChanged, which
            // would otherwise leave the frame without a background.
            UpdateColor();
        }

        private void UpdateColor()
        {
            // For example, IsActive true paints the frame with the COLOR_BOOKMARKBLUE resource,
            // false with COLOR_BACKGROUND_DT_LIGHT.
            string colorKey = IsActive ? "COLOR_BOOKMARKBLUE" : "COLOR_BACKGROUND_DT_LIGHT";
            m_Frame.BackgroundColor = (Color)Application.Current.Resources[colorKey];
        }
    }
}
