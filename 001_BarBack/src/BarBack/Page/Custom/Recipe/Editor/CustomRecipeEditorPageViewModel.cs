/*
 * Holds the editing state for a custom recipe screen. It tracks seven picked components, wrapped
 * in EditorSelectedComponent, plus ingredient lists for the setup, mix and completion phases and a
 * list of validator messages. Most Has/Can flags are computed on read and raise no change events
 * of their own, so callers change the lists or plain booleans and then call Refresh to push the
 * new values to bindings. EditorSelectedComponent turns colour resource keys into colours
 * depending on whether an item is picked, using keys chosen by theme when it is built.
 * EditorMessageEntryViewModel maps each message type to an icon.
 */
using BarBack.Common.Enum;
using BarBack.Common.ViewModel;
using BarBack.Core.Model;
using BarBack.Page.Control.Selector;
using BarBack.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using System;
using Rg.Plugins.Popup.Services;

namespace BarBack.Page.Custom.Recipe.Editor
{
    public partial class CustomRecipeEditorPage : ContentPage
    {
    }

    public class CustomRecipeEditorPageViewModel : BaseViewModel
    {
        #region Property Variables

        /// <summary>
        /// Backing field for IsBlended, so its setter can skip unchanged values and notify the
        /// transfer visibility that depends on it.
        /// </summary>
        private bool m_IsBlended;

        #endregion Property Variables

        #region Properties

        #region Preparation - Component properties

        public EditorSelectedComponent TemperatureComponent { get; set; }

        public EditorSelectedComponent ColorComponent { get; set; }

        public EditorSelectedComponent TypeComponent { get; set; }

        public EditorSelectedComponent GlassComponent { get; set; }

        public EditorSelectedComponent WashComponent { get; set; }

        public EditorSelectedComponent RimComponent { get; set; }

        #endregion Preparation - Component properties

        #region Preparation - Setup properties

        public ObservableCollection<BaseViewModel> SetupMuddleItems { get; set; }

        public bool HasSetupMuddleItems => SetupMuddleItems != null && SetupMuddleItems.Count > 0;

        /// <summary>
        /// This is a plain auto-property with no change event; Refresh raises it after the value is
        /// set.
        /// </summary>
        public bool SetupFillWithIce { get; set; }

        /// <summary>
        /// Reads WashComponent and RimComponent without null checks, so it relies on the
        /// constructor having created both. Any one picked item, muddle entry or the ice flag is
        /// enough to make this true.
        /// </summary>
        public bool HasSetupSteps => WashComponent.SelectorItem != null
            || RimComponent.SelectorItem != null
            || HasSetupMuddleItems
            || SetupFillWithIce;

        #endregion Preparation - Setup properties

        #region Preparation - Mix properties

        public ObservableCollection<BaseViewModel> MixMuddleItems { get; set; }

        public bool HasMixMuddleItems => MixMuddleItems != null && MixMuddleItems.Count > 0;

        public bool MixAddIce { get; set; }

        public ObservableCollection<BaseViewModel> MixLiquidItems { get; set; }

        public bool HasMixLiquidItems => MixLiquidItems != null && MixLiquidItems.Count > 0;

        /// <summary>
        /// Setting the same value returns early, so no event fires. A real change raises
        /// IsTransferVisible, because that value is the negation of this one.
        /// </summary>
        public bool IsBlended
        {
            get => m_IsBlended;
            set
            {
                if (m_IsBlended == value) return;

                m_IsBlended = value;

                OnPropertyChanged(nameof(IsTransferVisible));
            }
        }

        public EditorSelectedComponent TransferComponent { get; set; }

        /// <summary>
        /// A blended drink hides the transfer choice. For example, IsBlended = true makes this
        /// false.
        /// </summary>
        public bool IsTransferVisible => !IsBlended;

        public bool HasMixSteps => HasMixMuddleItems || MixAddIce || HasMixLiquidItems;

        #endregion Preparation - Mix properties

        #region Preparation - Method properties

        public ObservableCollection<BaseViewModel> CompleteLiquidPortionedItems { get; set; }

        public bool HasCompleteLiquidPortionedItems => CompleteLiquidPortionedItems != null && CompleteLiquidPortionedItems.Count > 0;

        public ObservableCollection<BaseViewModel> CompleteLiquidSpoonFloatItems { get; set; }

        public bool HasCompleteLiquidSpoonFloatItems => CompleteLiquidSpoonFloatItems.Count > 0;

        /// <summary>
        /// Spoon floats and fill/top items exclude each other. With one fill item, spoon float is
        /// blocked, but top stays allowed because it only checks for spoon floats.
        /// </summary>
        public bool CanCompleteLiquidSpoonFloat => !HasCompleteLiquidFillItems && !HasCompleteLiquidTopItems;

        public ObservableCollection<BaseViewModel> CompleteLiquidFillItems { get; set; }

        public bool HasCompleteLiquidFillItems => CompleteLiquidFillItems != null && CompleteLiquidFillItems.Count > 0;

        /// <summary>
        /// Fill is blocked as soon as any spoon float item exists.
        /// </summary>
        public bool CanCompleteLiquidFill => !HasCompleteLiquidSpoonFloatItems;

        public ObservableCollection<BaseViewModel> CompleteLiquidTopItems { get; set; }

        public bool HasCompleteLiquidTopItems => CompleteLiquidTopItems != null && CompleteLiquidTopItems.Count > 0;

        public bool CanCompleteLiquidTop => !HasCompleteLiquidSpoonFloatItems;

        public ObservableCollection<BaseViewModel> CompleteGarnishItems { get; set; }

        public bool HasCompleteGarnishItems => CompleteGarnishItems != null && CompleteGarnishItems.Count > 0;

        public bool HasCompleteSteps => HasCompleteLiquidPortionedItems
            || HasCompleteLiquidSpoonFloatItems
            || HasCompleteLiquidFillItems
            || HasCompleteLiquidTopItems
            || HasCompleteGarnishItems;

        #endregion Preparation - Method properties

        #region Preparation - Messages

        public ObservableCollection<EditorMessageEntryViewModel> ValidatorMessages { get; set; }

        public bool HasValidatorMessages => ValidatorMessages != null && ValidatorMessages.Count > 0;

        #endregion Preparation - Messages

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Every collection and component is created here so that the Has flags, HasSetupSteps and
        /// the bindings always find objects to read.
        /// </summary>
        public CustomRecipeEditorPageViewModel()
        {
            SetupMuddleItems = new ObservableCollection<BaseViewModel>();
            MixMuddleItems = new ObservableCollection<BaseViewModel>();
            MixLiquidItems = new ObservableCollection<BaseViewModel>();
            CompleteLiquidPortionedItems = new ObservableCollection<BaseViewModel>();
            CompleteLiquidSpoonFloatItems = new ObservableCollection<BaseViewModel>();
            CompleteLiquidFillItems = new ObservableCollection<BaseViewModel>();
            CompleteLiquidTopItems = new ObservableCollection<BaseViewModel>();
            CompleteGarnishItems = new ObservableCollection<BaseViewModel>();
            ValidatorMessages = new ObservableCollection<EditorMessageEntryViewModel>();
            // The four main components keep the red/green defaults from EditorSelectedComponent,
            // so a missing choice shows the no-value colours. Wash, rim and transfer get different
            // placeholder text and the colour overrides below.
            TemperatureComponent = new EditorSelectedComponent("Select...");
            ColorComponent = new EditorSelectedComponent("Select...");
            TypeComponent = new EditorSelectedComponent("Select...");
            GlassComponent = new EditorSelectedComponent("Select...");
            WashComponent = new EditorSelectedComponent("N/A");
            RimComponent = new EditorSelectedComponent("N/A");
            TransferComponent = new EditorSelectedComponent("Select transfer method...");

            // The theme is read once here, so a later theme switch does not recolour these
            // components. In the light branch, border and background keys are the same with or
            // without a value, so only text and the picked text change.
            if (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light)
            {
                WashComponent.BorderColorNoValue = RimComponent.BorderColorNoValue = TransferComponent.BorderColorNoValue = "COLOR_BACKGROUND_LT_DARK";
                WashComponent.BorderColorValue = RimComponent.BorderColorValue = TransferComponent.BorderColorValue = "COLOR_BACKGROUND_LT_DARK";
                WashComponent.BackgroundColorNoValue = RimComponent.BackgroundColorNoValue = TransferComponent.BackgroundColorNoValue = "COLOR_BACKGROUND_LT";
                WashComponent.TextColorNoValue = RimComponent.TextColorNoValue = TransferComponent.TextColorNoValue = "COLOR_BACKGROUND_LT_DARK";
                WashComponent.BackgroundColorValue = RimComponent.BackgroundColorValue = TransferComponent.BackgroundColorValue = "COLOR_BACKGROUND_LT";
            }
            else
            {
                // In the dark theme only the border keys are overridden. Text and background keys
                // keep the component's dark-theme defaults, so the no-value background stays null,
                // which resolves to Transparent.
                WashComponent.BorderColorNoValue = RimComponent.BorderColorNoValue = TransferComponent.BorderColorNoValue = "COLOR_BACKGROUND_DT_LIGHT";
                WashComponent.BorderColorValue = RimComponent.BorderColorValue = TransferComponent.BorderColorValue = "COLOR_BACKGROUND_DT_LIGHT";
            }
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Raises change events for the plain booleans and the derived flags, since changes to the
        /// collections and auto-properties do not notify the page. Call this after filling or
        /// clearing any list.
        /// </summary>
        public override void Refresh()
        {
            OnPropertyChanged(nameof(SetupFillWithIce));
            OnPropertyChanged(nameof(MixAddIce));
            OnPropertyChanged(nameof(IsBlended));
            OnPropertyChanged(nameof(HasSetupMuddleItems));
            OnPropertyChanged(nameof(HasMixMuddleItems));
            OnPropertyChanged(nameof(HasMixLiquidItems));
            OnPropertyChanged(nameof(HasCompleteLiquidPortionedItems));
            OnPropertyChanged(nameof(HasCompleteLiquidSpoonFloatItems));
            OnPropertyChanged(nameof(CanCompleteLiquidSpoonFloat));
            OnPropertyChanged(nameof(HasCompleteLiquidFillItems));
            OnPropertyChanged(nameof(CanCompleteLiquidFill));
            OnPropertyChanged(nameof(HasCompleteLiquidTopItems));
            OnPropertyChanged(nameof(CanCompleteLiquidTop));
            OnPropertyChanged(nameof(HasCompleteGarnishItems));
            OnPropertyChanged(nameof(HasValidatorMessages));
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Read-only pairing of a message type and text for the validator list.
    /// </summary>
    public class EditorMessageEntryViewModel
    {
        #region Properties

        public EditorMessageType Type { get; }

        /// <summary>
        /// The icon is rebuilt on each read. Acknowledgement, Warning and Error use fixed images,
        /// and any other type falls through to an info icon picked by the current theme.
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                if (Type == EditorMessageType.Acknowledgement)
                {
                    return ImageSource.FromFile("ic_checkmark_checked.png");
                }
                else if (Type == EditorMessageType.Warning)
                {
                    return ImageSource.FromFile("ic_warning.png");
                }
                else if (Type == EditorMessageType.Error)
                {
                    return ImageSource.FromFile("ic_error.png");
                }
                else if (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light)
                {
                    return ImageSource.FromFile("ic_info_lt.png");
                }
                else
                {
                    return ImageSource.FromFile("ic_info_dt.png");
                }
            }
        }

        public string Message { get; }

        #endregion Properties

        #region Constructors

        public EditorMessageEntryViewModel(EditorMessageType type, string message)
        {
            Type = type;
            // A null message becomes an empty string, so bindings never get null text.
            Message = message ?? string.Empty;
        }

        #endregion Constructors
    }

    /// <summary>
    /// A bindable wrapper around one picked selector item. It exposes the display text and three
    /// colours, each taken from a no-value or a value resource key depending on whether
    /// SelectorItem is set.
    /// </summary>
    public class EditorSelectedComponent : BaseViewModel
    {
        #region Property Variables

        private SelectorItemViewModel m_SelectorItem;
        private string m_DefaultText;
        private string m_TextColorNoValue;
        private string m_TextColorValue;
        private string m_BorderColorNoValue;
        private string m_BorderColorValue;
        private string m_BackgroundColorNoValue;
        private string m_BackgroundColorValue;

        #endregion Property Variables

        #region Properties

        public SelectorItemViewModel SelectorItem
        {
            get => m_SelectorItem;
            set
            {
                // The assignment is skipped only when both the old and new items are non-null with
                // equal IDs. A different object with the same ID keeps the old object and its
                // text. Setting null over null still raises the events.
                if (m_SelectorItem != null && value != null && m_SelectorItem.ID == value.ID) return;

                m_SelectorItem = value;

                // Text and all three colours depend on whether an item is present, so all four are
                // raised together.
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(TextColor));
                OnPropertyChanged(nameof(BorderColor));
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public string DefaultText
        {
            get => m_DefaultText;
            set
            {
                // Text is raised explicitly because it derives from this value whenever no item is
                // picked.
                SetProperty(ref m_DefaultText, value);
                OnPropertyChanged(nameof(Text));
            }
        }

        public string TextColorNoValue
        {
            get => m_TextColorNoValue;
            set
            {
                // Each colour key setter raises the computed colour property that reads it. This
                // lets the page's overrides after construction update existing bindings.
                SetProperty(ref m_TextColorNoValue, value);
                OnPropertyChanged(nameof(TextColor));
            }
        }

        public string TextColorValue
        {
            get => m_TextColorValue;
            set
            {
                SetProperty(ref m_TextColorValue, value);
                OnPropertyChanged(nameof(TextColor));
            }
        }

        public string BorderColorNoValue
        {
            get => m_BorderColorNoValue;
            set
            {
                SetProperty(ref m_BorderColorNoValue, value);
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        public string BorderColorValue
        {
            get => m_BorderColorValue;
            set
            {
                SetProperty(ref m_BorderColorValue, value);
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        public string BackgroundColorNoValue
        {
            get => m_BackgroundColorNoValue;
            set
            {
                SetProperty(ref m_BackgroundColorNoValue, value);
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public string BackgroundColorValue
        {
            get => m_BackgroundColorValue;
            set
            {
                SetProperty(ref m_BackgroundColorValue, value);
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public bool HasSelectorItem => SelectorItem != null;

        /// <summary>
        /// Falls back to DefaultText when no item is picked or the item's text is null. A component
        /// built from an item never sets DefaultText, so clearing its item gives null.
        /// </summary>
        public string Text => SelectorItem?.Text ?? DefaultText;

        /// <summary>
        /// Example: in the light theme with no item, TextColorNoValue is COLOR_WHITE, which is
        /// looked up in the application resources.
        /// </summary>
        public Color TextColor => GetColorResource(SelectorItem == null ? TextColorNoValue : TextColorValue);

        public Color BorderColor => GetColorResource(SelectorItem == null ? BorderColorNoValue : BorderColorValue);

        public Color BackgroundColor => GetColorResource(SelectorItem == null ? BackgroundColorNoValue : BackgroundColorValue);

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Sets theme defaults shared by both public constructors, which chain here first so that
        /// later DefaultText or SelectorItem assignments see the colour keys. Border keys are green
        /// when a value is picked and red when it is not, in both themes.
        /// </summary>
        private EditorSelectedComponent()
        {
            // Starts as null. Only the light branch replaces it, so in the dark theme the no-value
            // background resolves to Transparent.
            BackgroundColorNoValue = null;
            BorderColorValue = "COLOR_CHECKMARKGREEN";
            BorderColorNoValue = "COLOR_TRASHRED";

            if (DisplayLaboratory.CurrentTheme == ApplicationTheme.Light)
            {
                TextColorValue = "COLOR_BLACK";
                TextColorNoValue = "COLOR_WHITE";
                BackgroundColorValue = "COLOR_CHECKMARKGREEN_THIN";
                BackgroundColorNoValue = "COLOR_TRASHRED_THIN";
            }
            else
            {
                TextColorValue = "COLOR_WHITE";
                TextColorNoValue = "COLOR_BACKGROUND_DT_LIGHT";
                BackgroundColorValue = "COLOR_BACKGROUND_DT_LIGHT";
            }
        }

        public EditorSelectedComponent(string defaultText) : this()
        {
            DefaultText = defaultText;
        }

        public EditorSelectedComponent(SelectorItemViewModel selectedItem) : this()
        {
            // Goes through the property setter, so change events fire during construction and
            // DefaultText stays null.
            SelectorItem = selectedItem;
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Returns Transparent for a null or empty key, or for a key that is not found through
        /// Application.Current.Resources. Application.Current must exist, and a found value must be
        /// a Color, or the unboxing cast throws.
        /// </summary>
        private Color GetColorResource(string resource)
        {
            if (!string.IsNullOrEmpty(resource)
                && Application.Current.Resources.TryGetValue(resource, out object color))
            {
                return (Color)color;
            }

            return Color.Transparent;
        }

        #endregion Private Methods
    }
}
