/*
 * Turns one conversation entry into the colours, icon, alignment and click behaviour a chat bubble
 * needs. Each display property checks whether the entry is a response or a speech, and for a
 * speech who spoke it and whether it is for navigation. It then picks a resource key, looks it up
 * in the application's resources and falls back to transparent when the key is unset or missing. A
 * click runs the optional OnClickAction as a separate task.
 */
using BarBack.Common.Enum;
using BarBack.Common.ViewModel;
using BarBack.Laboratory.Conversation;
using BarBack.Laboratory.Conversation.Director;
using BarBack.Utility;

using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;

namespace BarBack.Page.Conversation
{
    public class ConversationItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only in the constructor; every display property below is recomputed from it on each
        /// read.
        /// </summary>
        public IConversationItem Data { get; private set; }

        public string Text => Data.Text;

        public Color BackgroundColor
        {
            get
            {
                string key = null;

                // In the light theme a user speech that is not for navigation gets the thin green
                // background. In the dark theme the same speech has no key and ends up
                // transparent.
                if (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light)
                {
                    if (Data is ConversationResponse)
                        key = "COLOR_CHECKMARKGREEN";
                    else if (Data is ConversationSpeech speech)
                        key = speech.IsForNavigation ? "COLOR_STARYELLOW" : (speech.Speaker == ConversationSpeaker.BarBack ? "COLOR_BOOKMARKBLUE_THIN" : "COLOR_CHECKMARKGREEN_THIN");
                }
                else
                {
                    if (Data is ConversationResponse)
                        key = "COLOR_CHECKMARKGREEN";
                    else if (Data is ConversationSpeech speech && speech.IsForNavigation)
                        key = "COLOR_STARYELLOW";
                }

                // A key that is absent from Application.Current.Resources gives Transparent
                // instead of throwing.
                return !string.IsNullOrEmpty(key) && Application.Current.Resources.TryGetValue(key, out object value) ? (Color)value : Color.Transparent;
            }
        }

        public Color BorderColor
        {
            get
            {
                string key = null;

                // Borders appear only outside the light theme; in the light theme the key stays
                // null and the border is transparent.
                if (DisplayLaboratory.CurrentTheme != ApplicationTheme.Light)
                {
                    if (Data is ConversationResponse)
                        key = "COLOR_CHECKMARKGREEN";
                    else if (Data is ConversationSpeech speech)
                        key = speech.Speaker == ConversationSpeaker.User ? "COLOR_CHECKMARKGREEN" : (speech.IsForNavigation ? "COLOR_STARYELLOW" : "COLOR_BOOKMARKBLUE");
                }

                return !string.IsNullOrEmpty(key) && Application.Current.Resources.TryGetValue(key, out object value) ? (Color)value : Color.Transparent;
            }
        }

        public Color TextColor
        {
            get
            {
                var key = "COLOR_WHITE";

                // Responses and navigation speech are black in both themes, while other entries
                // are white only in the dark theme.
                if (Data is ConversationResponse ||
                    ((Data as ConversationSpeech)?.IsForNavigation ?? false) ||
                    (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light))
                    key = "COLOR_BLACK";

                return !string.IsNullOrEmpty(key) && Application.Current.Resources.TryGetValue(key, out object value) ? (Color)value : Color.Transparent;
            }
        }

        public ImageSource Image
        {
            get
            {
                string key = null;

                // This reads Application.Current.UserAppTheme, not DisplayLaboratory.CurrentTheme
                // as the colour properties do.
                if (Data is ConversationSpeech speech && speech.Speaker == ConversationSpeaker.BarBack)
                    key = Application.Current.UserAppTheme == OSAppTheme.Light ? "ic_barback_lt.png" : "ic_barback_dt.png";

                // The file name string is implicitly converted to an ImageSource.
                return key;
            }
        }

        /// <summary>
        /// An entry that is neither type defaults to the BarBack speaker, so it stays left-aligned.
        /// </summary>
        public bool RightToLeft => (Data is ConversationResponse) || ((Data as ConversationSpeech)?.Speaker ?? ConversationSpeaker.BarBack) == ConversationSpeaker.User;

        public int AppearAnimationDelay { get; set; }

        public Action OnClickAction { get; set; }

        public bool IsForNavigation => (Data as ConversationSpeech)?.IsForNavigation ?? false;

        public ICommand OnClickCommand { get; }

        public ConversationItemViewModel(IConversationItem data)
        {
            Data = data;
            OnClickCommand = new Command(OnClick);
        }

        private void OnClick()
        {
            if (OnClickAction == null)
                return;

            // The task is started but not awaited, so OnClick returns before the action completes.
            Task task = new Task(OnClickAction);
            task.Start();
        }
    }
}
