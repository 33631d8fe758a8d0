using System.Windows.Input;
using Xamarin.Forms;

namespace BarBack.Page.Home
{
    // Holds information relevant to a reminder that will be shown to the user 
    // on 'open' of the application.
    public class ReminderViewModel {

        #region Property
        /// <summary>
        /// Gets and sets the title of the Reminder
        /// </summary>
        public string Title
        {
            // The class raises no change notification, so a binding sees only the value present
            // when it reads this.
            get;
            set;
        }
        /// <summary>
        /// Gets and sets the description of the reminder
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the action when the reminder is clicked by the user
        /// </summary>
        public ICommand OnClickCommand
        {
            // The constructor never sets this, so it stays null until a caller assigns a command.
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the action when the reminder is dispose and feels stale
        /// </summary>
        public ICommand OnDismissCommand
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Construcs a new <c>ReminderViewModel</c>
        /// </summary>
        public ReminderViewModel(string title, string desc)
        {
            // Title and description are stored as given, with no check for null or empty text.
            Title = title;
            Description = desc;
        }
    }
}
