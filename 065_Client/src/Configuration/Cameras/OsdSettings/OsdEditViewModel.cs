/*
 * Backs a dialog that creates or edits one text overlay on a camera. Each constructor stores its
 * dependencies, fills the option lists and visibility flags from the camera's OSD options, seeds
 * the fields from the edited OSD or from defaults, and then registers conditional validators. That
 * order matters because seeding reads the lists and flags. Setters keep linked fields in step and
 * re-query commands. Saving validates, clamps position and font size, drops values of hidden
 * sections, sends a create or update through OsdSettingsService, and then closes through the
 * callback or the owner window.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.ValidationRules;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.VideoSourceHandling.Onvif;

namespace Client.Configuration.Cameras.OsdSettings
{
    /// <summary>
    /// View model for editing an OSD configuration.
    /// </summary>
    public partial class OsdEditViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Sent as OSDType on every create and update; PersistAsync never sends any other type.
        /// </summary>
        private const string DefaultOsdType = "Text";
        /// <summary>
        /// The only position type that shows the X/Y fields (compared case-insensitively). It is
        /// also the fallback when the camera lists no position types.
        /// </summary>
        private const string DefaultPositionType = "Custom";
        /// <summary>
        /// Used only when the OSD carries no font colour and the camera offers no Limited colour
        /// list.
        /// </summary>
        private const string DefaultFontColor = "#FFFFFF";
        private const string DefaultBackgroundColor = "#000000";
        private readonly OsdSettingsService onvifMediaService;
        private readonly IViewService viewService;
        private readonly CameraModel camera;
        /// <summary>
        /// Null in create mode. Update relies on it being set so it can reuse its Token and
        /// VideoSourceConfiguration.
        /// </summary>
        private readonly OnvifOsdConfigurationDto? originalOsd;
        private readonly bool isCreateMode;
        /// <summary>
        /// Null means the camera reported no options, which switches size and colour editing to
        /// free typed input.
        /// </summary>
        private readonly OsdOptionsDto? deviceOptions;
        /// <summary>
        /// Read only when deciding whether a text type still has capacity for one more OSD.
        /// </summary>
        private readonly IReadOnlyCollection<OnvifOsdConfigurationDto>? existingOsds;
        /// <summary>
        /// When set, the caller owns closing the dialog and CloseEditor does not close the owner
        /// window.
        /// </summary>
        private readonly Action<bool>? onCompleted;
        private RelayCommandAsync? saveCommand;
        private RelayCommand? cancelCommand;

        /// <summary>
        /// Creates a view model for editing an existing OSD.
        /// </summary>
        public OsdEditViewModel(OsdSettingsService onvifMediaService, IViewService viewService, CameraModel camera, OnvifOsdConfigurationDto osdToEdit, OsdOptionsDto? deviceOptions, IReadOnlyCollection<OnvifOsdConfigurationDto>? existingOsds, Action<bool>? onCompleted = null)
        {
            this.onvifMediaService = onvifMediaService;
            this.viewService = viewService;
            this.camera = camera;
            originalOsd = osdToEdit;
            isCreateMode = false;
            this.deviceOptions = deviceOptions;
            this.existingOsds = existingOsds;
            this.onCompleted = onCompleted;

            // The lists must be filled first: InitializeFromExistingOsd resolves position type and
            // font size option against them, and the validators read the Show flags set here.
            InitializeFromDeviceOptions();
            InitializeFromExistingOsd(osdToEdit);
            ConfigureValidators();

            DialogTitle = Client.Properties.Resources.OsdEditViewModel_EditOsdTitle;
        }

        /// <summary>
        /// Convenience constructor for editing without a passed-in OSD options model.
        /// </summary>
        public OsdEditViewModel(OsdSettingsService onvifMediaService, IViewService viewService, CameraModel camera, OnvifOsdConfigurationDto osdToEdit, Action<bool>? onCompleted = null)
            : this(onvifMediaService, viewService, camera, osdToEdit, null, null, onCompleted)
        {
        }

        /// <summary>
        /// Creates a view model for creating a new OSD.
        /// </summary>
        public OsdEditViewModel(OsdSettingsService onvifMediaService, IViewService viewService, CameraModel camera, OsdOptionsDto? deviceOptions, IReadOnlyCollection<OnvifOsdConfigurationDto>? existingOsds, Action<bool>? onCompleted = null)
        {
            this.onvifMediaService = onvifMediaService;
            this.viewService = viewService;
            this.camera = camera;
            originalOsd = null;
            isCreateMode = true;
            this.deviceOptions = deviceOptions;
            this.existingOsds = existingOsds;
            this.onCompleted = onCompleted;

            InitializeFromDeviceOptions();
            // Picks the first entry of several lists, so it must run after
            // InitializeFromDeviceOptions.
            InitializeForCreate();
            ConfigureValidators();

            DialogTitle = Client.Properties.Resources.OsdEditViewModel_CreateOsdTitle;
        }

        /// <summary>
        /// Convenience constructor for creating without a passed-in OSD options model.
        /// </summary>
        public OsdEditViewModel(OsdSettingsService onvifMediaService, IViewService viewService, CameraModel camera, Action<bool>? onCompleted = null)
            : this(onvifMediaService, viewService, camera, null, null, onCompleted)
        {
        }

        /// <summary>
        /// OSD text.
        /// </summary>
        public string OsdText
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Asks WPF to re-query command states, so the Save button reflects the new text at
                // once.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// X position.
        /// </summary>
        public string OsdX
        {
            get => Get<string>();
            set
            {
                Set(value);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Y position.
        /// </summary>
        public string OsdY
        {
            get => Get<string>();
            set
            {
                Set(value);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Selected position type.
        /// </summary>
        public string PositionType
        {
            get => Get<string>();
            set
            {
                Set(value);
                // For example, "custom" shows the X/Y fields, while any other camera position type
                // hides them and makes ResolvePosition send 0, 0.
                ShowCustomPositionFields = string.Equals(value, DefaultPositionType, StringComparison.OrdinalIgnoreCase);
                // The X/Y validators depend on ShowCustomPositionFields, so their change
                // notifications are raised again here.
                RefreshValidation(nameof(OsdX), nameof(OsdY));
            }
        }

        /// <summary>
        /// Shows the text field for text-based OSDs.
        /// </summary>
        public Visibility ShowTextField => TextType == OsdTextTypeDto.Plain ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Shows the date format field for date-based OSDs.
        /// </summary>
        public Visibility ShowDateFormatField => TextType is OsdTextTypeDto.Date or OsdTextTypeDto.DateAndTime ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Shows the time format field for time-based OSDs.
        /// </summary>
        public Visibility ShowTimeFormatField => TextType is OsdTextTypeDto.Time or OsdTextTypeDto.DateAndTime ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Selected text type.
        /// </summary>
        public OsdTextTypeDto TextType
        {
            get => Get<OsdTextTypeDto>();
            set
            {
                Set(value);
                // The three visibilities are computed from TextType, so their change notifications
                // have to be raised by hand.
                OnPropertyChanged(nameof(ShowTextField));
                OnPropertyChanged(nameof(ShowDateFormatField));
                OnPropertyChanged(nameof(ShowTimeFormatField));
                // The empty-text rule applies only to Plain, so switching type must re-run it.
                RefreshValidation(nameof(OsdText));
            }
        }

        /// <summary>
        /// Date format.
        /// </summary>
        public string DateFormat
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Time format.
        /// </summary>
        public string TimeFormat
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Selected font size.
        /// </summary>
        public string FontSize
        {
            get => Get<string>();
            set
            {
                Set(value);
                if (ShowFontSizeDropdown)
                {
                    // Matches by invariant text. "12" finds the option whose Value is 12, while
                    // "012" or "abc" matches nothing and clears the selection.
                    SelectedFontSizeOption = AvailableFontSizeOptions.FirstOrDefault(option => option.Value.ToString(CultureInfo.InvariantCulture) == value);
                }
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Optional font size option returned by the camera.
        /// </summary>
        public FontSizeOptionDto? SelectedFontSizeOption
        {
            get => Get<FontSizeOptionDto?>();
            set
            {
                Set(value);
                if (value != null)
                {
                    // Writes the backing value under the FontSize name instead of using the
                    // FontSize setter, so the two setters do not call each other back.
                    Set(value.Value.ToString(CultureInfo.InvariantCulture), nameof(FontSize));
                }
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Selected font color.
        /// </summary>
        public string FontColor
        {
            get => Get<string>();
            set
            {
                Set(value);
                // The preview always follows the chosen colour, whether it came from the dropdown
                // or was typed in.
                FontColorPreview = value;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Preview color of the selected font color.
        /// </summary>
        public string FontColorPreview
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Selected background color.
        /// </summary>
        public string BackgroundColor
        {
            get => Get<string>();
            set
            {
                Set(value);
                BackgroundColorPreview = value;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Preview color of the selected background color.
        /// </summary>
        public string BackgroundColorPreview
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// These lists are filled once in InitializeFromDeviceOptions and are not changed
        /// afterwards.
        /// </summary>
        public ObservableCollection<OsdTextTypeDto> AvailableTextTypes { get; } = new();

        public ObservableCollection<string> AvailablePositionTypes { get; } = new();

        public ObservableCollection<string> AvailableDateFormats { get; } = new();

        public ObservableCollection<string> AvailableTimeFormats { get; } = new();

        public ObservableCollection<FontSizeOptionDto> AvailableFontSizeOptions { get; } = new();

        public ObservableCollection<string> AvailableFontColors { get; } = new();

        public ObservableCollection<string> AvailableBackgroundColors { get; } = new();

        /// <summary>
        /// Holds every integer from the camera's transparency Min to Max inclusive; it stays empty
        /// without a range.
        /// </summary>
        public ObservableCollection<int> AvailableFontTransparencies { get; } = new();

        public ObservableCollection<int> AvailableBackgroundTransparencies { get; } = new();

        /// <summary>
        /// Null when the camera gives no size range, otherwise "Min - Max".
        /// </summary>
        public string? FontSizeToolTip
        {
            get => Get<string?>();
            private set => Set(value);
        }

        public int? FontTransparency
        {
            get => Get<int?>();
            set => Set(value);
        }

        public int? BackgroundTransparency
        {
            get => Get<int?>();
            set => Set(value);
        }

        public string DialogTitle
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool IsCreateMode => isCreateMode;

        /// <summary>
        /// 0 when the camera gives no size range; ResolveFontSize clamps typed sizes to this and
        /// MaxFontSize.
        /// </summary>
        public int MinFontSize
        {
            get => Get<int>();
            private set => Set(value);
        }

        /// <summary>
        /// int.MaxValue without a size range, so a typed size then has no upper limit.
        /// </summary>
        public int MaxFontSize
        {
            get => Get<int>();
            private set => Set(value);
        }

        public bool ShowFontSizeOption
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// True when the camera lists discrete sizes; it can be shown together with the text input
        /// when a range also exists.
        /// </summary>
        public bool ShowFontSizeDropdown
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowFontSizeTextInput
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowPositionTypeDropdown
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Set only by the PositionType setter.
        /// </summary>
        public bool ShowCustomPositionFields
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowFontColorSection
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowFontColorDropdown
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowFontColorTextInput
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowBackgroundColorSection
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowBackgroundColorDropdown
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowBackgroundColorTextInput
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowFontTransparencyOption
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowBackgroundTransparencyOption
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Both commands are created on first access and reused after that.
        /// </summary>
        public ICommand SaveCommand => saveCommand ??= new RelayCommandAsync(SaveAsync);

        public ICommand CancelCommand => cancelCommand ??= new RelayCommand(Cancel);

        private void ConfigureValidators()
        {
            // Each validator is registered with a condition, so its rule applies only while that
            // condition holds. For example, the text must be non-blank only for Plain overlays.
            RegisterPredicateValidator(() => OsdText,
                () => TextType == OsdTextTypeDto.Plain,
                () => !string.IsNullOrWhiteSpace(OsdText),
                Client.Properties.Resources.OsdEditViewModel_OsdTextCannotBeEmpty);

            // Coordinates are checked only while custom position fields are visible; they are
            // parsed with the current culture.
            RegisterPredicateValidator(() => OsdX,
                () => ShowCustomPositionFields,
                () => TryParseCoordinate(OsdX, out _),
                Client.Properties.Resources.OsdEditViewModel_XPositionMustBeValidNumber);

            RegisterPredicateValidator(() => OsdY,
                () => ShowCustomPositionFields,
                () => TryParseCoordinate(OsdY, out _),
                Client.Properties.Resources.OsdEditViewModel_YPositionMustBeValidNumber);

            RegisterFontSizeValidators();
            RegisterColorValidators();
        }

        private void RegisterFontSizeValidators()
        {
            // Checks only that the typed size is an integer; range limits are applied by clamping
            // at save time, not reported as errors.
            RegisterPredicateValidator(() => FontSize,
                () => ShowFontSizeTextInput,
                () => int.TryParse(FontSize, out _),
                Client.Properties.Resources.OsdEditViewModel_FontSizeMustBeValidNumber);

            // Requires a selection only when the dropdown is the sole size editor; when text input
            // is also shown, the typed value decides.
            RegisterPredicateValidator(() => SelectedFontSizeOption,
                () => ShowFontSizeDropdown && !ShowFontSizeTextInput,
                () => SelectedFontSizeOption != null,
                Client.Properties.Resources.OsdEditViewModel_PleaseSelectFontSize);
        }

        private void RegisterColorValidators()
        {
            // Colours are checked only while a typed colour field is shown, which happens in Free
            // mode or when the camera reported no options.
            RegisterColorValidators(() => FontColor,
                () => FontColor,
                () => ShowFontColorTextInput,
                deviceOptions?.FontColorOptions,
                Client.Properties.Resources.OsdEditViewModel_FontColorLabel);

            RegisterColorValidators(() => BackgroundColor,
                () => BackgroundColor,
                () => ShowBackgroundColorTextInput,
                deviceOptions?.BackgroundColorOptions,
                Client.Properties.Resources.OsdEditViewModel_BackgroundColorLabel);
        }

        /// <summary>
        /// Registers two rules on one property with separate messages, one for the hex format and
        /// one for the supported range, with the label put into each message.
        /// </summary>
        private void RegisterColorValidators(
            Expression<Func<object?>> propertyExpression,
            Func<string> propertyGetter,
            Func<bool> condition,
            OsdColorOptionsDto? colorOptions,
            string label)
        {
            RegisterPredicateValidator(propertyExpression,
                condition,
                () => IsColorHexValid(colorOptions, propertyGetter()),
                string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.OsdEditViewModel_ColorMustBeValidHex, label));

            RegisterPredicateValidator(propertyExpression,
                condition,
                () => IsColorRangeValid(colorOptions, propertyGetter()),
                string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.OsdEditViewModel_ColorMustBeWithinSupportedRange, label));
        }

        /// <summary>
        /// Wraps a boolean predicate into a single TrueOnBoolFuncValidationRule that fails with
        /// errorMessage when the predicate returns false.
        /// </summary>
        private void RegisterPredicateValidator(Expression<Func<object?>> propertyExpression, Func<bool> condition, Func<bool> predicate, string errorMessage)
        {
            RegisterValidators(propertyExpression,
                condition,
                new IValidationRule[]
                {
                    new TrueOnBoolFuncValidationRule(errorMessage)
                    {
                        BoolFunc = predicate
                    }
                });
        }

        /// <summary>
        /// Passes when the camera gave no options for this colour, or when the value is blank. So
        /// colours typed without device options are not checked here.
        /// </summary>
        private static bool IsColorHexValid(OsdColorOptionsDto? colorOptions, string colorValue)
        {
            return colorOptions is null || string.IsNullOrWhiteSpace(colorValue) || OsdColor.TryParseHex(colorValue, out _);
        }

        private static bool IsColorRangeValid(OsdColorOptionsDto? colorOptions, string colorValue)
        {
            // A value that fails hex parsing passes here, so a malformed colour shows only the hex
            // message and not both messages.
            if (colorOptions is null || string.IsNullOrWhiteSpace(colorValue) || !OsdColor.TryParseHex(colorValue, out var parsedColor))
            {
                return true;
            }

            // Only Free mode is checked against ranges; Limited mode draws its values from the
            // camera's own list.
            if (colorOptions.ColorModeDto != OsdColorModeDto.Free)
            {
                return true;
            }

            // With no ranges every parsed colour passes. Otherwise matching any single range is
            // enough.
            return !colorOptions.ColorspaceRanges.Any() || colorOptions.ColorspaceRanges.Any(range => parsedColor.IsWithinRange(range));
        }

        /// <summary>
        /// Fills the Available lists and decides which editors show, from the camera's options. Without
        /// options (a camera that reports none) every text type is offered and size and colours are typed in
        /// freely. A text type at its limit is left out, unless it is the type of the OSD being edited.
        /// </summary>
        private void InitializeFromDeviceOptions()
        {
            // True only when the camera reported no options at all.
            var allowLegacyManualInput = deviceOptions is null;

            // Falls back to every enum value when the camera lists no text types.
            var textTypes = deviceOptions?.SupportedTextTypes?.Count > 0
                ? (IEnumerable<OsdTextTypeDto>)deviceOptions.SupportedTextTypes
                : Enum.GetValues(typeof(OsdTextTypeDto)).Cast<OsdTextTypeDto>();
            // Date_and_Time is never offered. The edited OSD's own type stays available even at
            // its limit, so opening an existing overlay always finds its type in the list.
            AddRange(AvailableTextTypes, textTypes.Where(textType => textType != OsdTextTypeDto.Date_and_Time
                && (originalOsd?.TextType == textType || OsdTextTypeLimits.HasCapacity(deviceOptions, existingOsds, textType))));
            AddRange(AvailablePositionTypes, deviceOptions?.SupportedPositionOptions);
            AddRange(AvailableDateFormats, deviceOptions?.SupportedDateFormats);
            AddRange(AvailableTimeFormats, deviceOptions?.SupportedTimeFormats);
            AddRange(AvailableFontSizeOptions, deviceOptions?.FontSizeOptions);

            // The position dropdown appears only when the camera names position types; otherwise
            // PositionType falls back to Custom.
            ShowPositionTypeDropdown = AvailablePositionTypes.Count > 0;

            // A size range means any size in it may be typed; without one nothing limits the typed size.
            var fontSizeRange = deviceOptions?.FontSizeRange;
            // Example: a range of 8 to 64 gives Min 8, Max 64 and the tooltip "8 - 64". Without a
            // range these become 0 and int.MaxValue.
            MinFontSize = fontSizeRange?.Min ?? 0;
            MaxFontSize = fontSizeRange?.Max ?? int.MaxValue;
            FontSizeToolTip = fontSizeRange is null
                ? null
                : string.Format(CultureInfo.CurrentCulture, "{0} - {1}", fontSizeRange.Min, fontSizeRange.Max);
            ShowFontSizeDropdown = AvailableFontSizeOptions.Count > 0;
            // Typing is offered when a range exists, or in the no-options case, even if there are
            // no discrete sizes.
            ShowFontSizeTextInput = fontSizeRange is not null || allowLegacyManualInput;
            // The whole font size option is hidden only when the camera offers neither discrete
            // sizes nor a range.
            ShowFontSizeOption = ShowFontSizeDropdown || ShowFontSizeTextInput;

            // The font and background sections go through the same logic, each with its own lists
            // and flag setters.
            InitializeColorOption(deviceOptions?.FontColorOptions, AvailableFontColors, AvailableFontTransparencies, allowLegacyManualInput,
                value => ShowFontColorSection = value, value => ShowFontColorDropdown = value, value => ShowFontColorTextInput = value,
                value => ShowFontTransparencyOption = value);
            InitializeColorOption(deviceOptions?.BackgroundColorOptions, AvailableBackgroundColors, AvailableBackgroundTransparencies, allowLegacyManualInput,
                value => ShowBackgroundColorSection = value, value => ShowBackgroundColorDropdown = value, value => ShowBackgroundColorTextInput = value,
                value => ShowBackgroundTransparencyOption = value);
        }

        private void InitializeColorOption(
            OsdColorOptionsDto? colorOptions,
            ObservableCollection<string> availableColors,
            ObservableCollection<int> availableTransparencies,
            bool allowLegacyManualInput,
            Action<bool> showSectionSetter,
            Action<bool> showDropdownSetter,
            Action<bool> showTextInputSetter,
            Action<bool> showTransparencySetter)
        {
            AddRange(availableColors, colorOptions?.AvailableColors);
            if (colorOptions?.TransparencyRange is { } transparencyRange)
            {
                // The bounds are inclusive; for example, a range of 0 to 100 yields 101 entries.
                for (var transparency = transparencyRange.Min; transparency <= transparencyRange.Max; transparency++)
                {
                    availableTransparencies.Add(transparency);
                }
            }

            // Shown when the camera has options for this colour, or when it reported no options at
            // all.
            var showSection = colorOptions is not null || allowLegacyManualInput;
            showSectionSetter(showSection);
            // The dropdown is shown only for Limited mode with a non-empty list. With Limited mode
            // and an empty list, the section shows with neither editor.
            showDropdownSetter(colorOptions is not null
                && colorOptions.ColorModeDto == OsdColorModeDto.Limited
                && availableColors.Count > 0);
            // Typing is allowed in Free mode, or when there are no device options at all.
            showTextInputSetter((colorOptions is not null && colorOptions.ColorModeDto == OsdColorModeDto.Free)
                || (allowLegacyManualInput && colorOptions is null));
            // Save submits the transparency only when this flag is set.
            showTransparencySetter(colorOptions?.TransparencyRange is not null);
        }

        private void InitializeFromExistingOsd(OnvifOsdConfigurationDto osdToEdit)
        {
            // A null text or format becomes an empty string, so the bound text boxes never hold
            // null.
            OsdText = osdToEdit.Text ?? string.Empty;
            OsdX = FormatCoordinate(osdToEdit.X);
            OsdY = FormatCoordinate(osdToEdit.Y);
            // A position type the camera no longer lists is replaced by its first listed type, or
            // by Custom.
            PositionType = ResolvePositionType(osdToEdit.PositionType);
            TextType = osdToEdit.TextType;
            DateFormat = osdToEdit.DateFormat ?? string.Empty;
            TimeFormat = osdToEdit.TimeFormat ?? string.Empty;
            // A size of 0 or less becomes the default. In dropdown mode the next line may then
            // replace it, because an unlisted size such as 20 with options 12 and 16 ends up
            // selecting 12 and rewriting FontSize to "12".
            FontSize = ResolveFontSizeValue(osdToEdit.FontSize);
            SelectedFontSizeOption = ResolveFontSizeOption(osdToEdit.FontSize);
            // Missing colours take the first Limited colour of the camera, or else the fixed
            // fallback.
            FontColor = osdToEdit.FontColor ?? GetDefaultColor(deviceOptions?.FontColorOptions, DefaultFontColor);
            BackgroundColor = osdToEdit.BackgroundColor ?? GetDefaultColor(deviceOptions?.BackgroundColorOptions, DefaultBackgroundColor);
            // A missing transparency takes the bottom of the camera's range; without a range it
            // stays null.
            FontTransparency = osdToEdit.FontTransparency ?? deviceOptions?.FontColorOptions?.TransparencyRange?.Min;
            BackgroundTransparency = osdToEdit.BackgroundTransparency ?? deviceOptions?.BackgroundColorOptions?.TransparencyRange?.Min;
        }

        private void InitializeForCreate()
        {
            // New overlays start at 0, 0, with the first listed position, text type, formats and
            // size.
            OsdText = Client.Properties.Resources.OsdEditViewModel_DefaultOsdText;
            OsdX = "0";
            OsdY = "0";
            PositionType = ResolvePositionType(deviceOptions?.SupportedPositionOptions?.FirstOrDefault());
            // If the type list is empty, this is the enum's default value.
            TextType = AvailableTextTypes.FirstOrDefault();
            DateFormat = deviceOptions?.SupportedDateFormats.FirstOrDefault() ?? string.Empty;
            TimeFormat = deviceOptions?.SupportedTimeFormats.FirstOrDefault() ?? string.Empty;
            FontSize = ResolveDefaultFontSizeValue();
            // Parsing FontSize again makes the selected option agree with the default just
            // written.
            SelectedFontSizeOption = ResolveFontSizeOption(ParseFontSize(FontSize));
            FontColor = GetDefaultColor(deviceOptions?.FontColorOptions, DefaultFontColor);
            BackgroundColor = GetDefaultColor(deviceOptions?.BackgroundColorOptions, DefaultBackgroundColor);
            FontTransparency = deviceOptions?.FontColorOptions?.TransparencyRange?.Min;
            BackgroundTransparency = deviceOptions?.BackgroundColorOptions?.TransparencyRange?.Min;
        }

        /// <summary>
        /// Returns the requested type only if the camera lists it. Otherwise it returns the first
        /// listed type, or Custom when the list is empty.
        /// </summary>
        private string ResolvePositionType(string? requestedPositionType)
        {
            if (!string.IsNullOrWhiteSpace(requestedPositionType) && AvailablePositionTypes.Contains(requestedPositionType))
            {
                return requestedPositionType;
            }

            return AvailablePositionTypes.FirstOrDefault() ?? DefaultPositionType;
        }

        /// <summary>
        /// Example: options 12 and 16 give "12"; with no options and a range of 8 to 64 it gives
        /// "8"; with no range it gives "0".
        /// </summary>
        private string ResolveDefaultFontSizeValue()
        {
            return (AvailableFontSizeOptions.Count > 0 ? AvailableFontSizeOptions[0].Value : MinFontSize)
                .ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps positive sizes as they are and replaces 0 or negative sizes with the default.
        /// </summary>
        private string ResolveFontSizeValue(int fontSize)
        {
            return (fontSize > 0 ? fontSize : ParseFontSize(ResolveDefaultFontSizeValue())).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns null when there are no options. An unmatched or non-positive size falls back to
        /// the first option instead of null.
        /// </summary>
        private FontSizeOptionDto? ResolveFontSizeOption(int fontSize)
        {
            if (AvailableFontSizeOptions.Count == 0)
            {
                return null;
            }

            var defaultValue = AvailableFontSizeOptions[0].Value;
            var resolvedFontSize = fontSize > 0 ? fontSize : defaultValue;
            return AvailableFontSizeOptions.FirstOrDefault(option => option.Value == resolvedFontSize) ?? AvailableFontSizeOptions[0];
        }

        /// <summary>
        /// Unparsable text becomes 0, which ResolveFontSizeOption treats as "use the default".
        /// </summary>
        private static int ParseFontSize(string fontSize)
        {
            return int.TryParse(fontSize, out var parsedValue) ? parsedValue : 0;
        }

        /// <summary>
        /// Uses the current culture for both parsing and formatting, so "0,5" is accepted under a
        /// comma-decimal culture and shown back the same way.
        /// </summary>
        private static bool TryParseCoordinate(string? text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }

        private static string FormatCoordinate(float value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns the camera's first colour only in Limited mode with a non-empty list.
        /// </summary>
        private static string GetDefaultColor(OsdColorOptionsDto? colorOptions, string fallbackColor)
        {
            if (colorOptions is not null && colorOptions.ColorModeDto == OsdColorModeDto.Limited && colorOptions.AvailableColors.Count > 0)
            {
                return colorOptions.AvailableColors[0];
            }

            // Free mode, missing options and Limited mode with an empty list all use the
            // fallbackColor given for the font or the background.
            return fallbackColor;
        }

        /// <summary>
        /// Holds a colour both as RGB and as YCbCr, so it can be checked against a range given in
        /// either colorspace.
        /// </summary>
        private readonly struct OsdColor
        {
            /// <summary>
            /// Ranges with this colorspace are checked on R, G and B; every other colorspace is
            /// checked on Y, Cb and Cr.
            /// </summary>
            private const string RgbColorspace = "http://www.onvif.org/ver10/colorspace/RGB";

            private OsdColor(int r, int g, int b, float y, float cb, float cr)
            {
                R = r;
                G = g;
                B = b;
                Y = y;
                Cb = cb;
                Cr = cr;
            }

            private int R { get; }

            private int G { get; }

            private int B { get; }

            private float Y { get; }

            private float Cb { get; }

            private float Cr { get; }

            public static bool TryParseHex(string hexColor, out OsdColor color)
            {
                color = default;
                // Only '#' followed by six characters goes on to parsing, so "#FFF" and "FFFFFF"
                // fail here.
                if (string.IsNullOrWhiteSpace(hexColor) || !hexColor.StartsWith('#') || hexColor.Length != 7)
                {
                    return false;
                }

                try
                {
                    // Non-hex characters such as "#GGGGGG" make Parse throw, which the catch turns
                    // into false. Example: "#FF8000" gives r 255, g 128, b 0.
                    var rgb = int.Parse(hexColor.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    var r = (rgb >> 16) & 0xFF;
                    var g = (rgb >> 8) & 0xFF;
                    var b = rgb & 0xFF;
                    // Black gives Y 16 and Cb and Cr 128; white gives Y about 235, with Cb and Cr
                    // about 128.
                    var y = (float)(16.0 + 0.256788 * r + 0.504129 * g + 0.097906 * b);
                    var cb = (float)(128.0 - 0.148223 * r - 0.290993 * g + 0.439216 * b);
                    var cr = (float)(128.0 + 0.439216 * r - 0.367788 * g - 0.071427 * b);
                    color = new OsdColor(r, g, b, y, cb, cr);
                    return true;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Debug($"Failed to convert hex color string to YCbCr: {ex}");
                    return false;
                }
            }

            /// <summary>
            /// A null range passes. X, Y and Z map to the three channels in order.
            /// </summary>
            public bool IsWithinRange(ColorspaceRangeDto? range)
            {
                if (range is null)
                {
                    return true;
                }

                if (string.Equals(range.Colorspace, RgbColorspace, StringComparison.OrdinalIgnoreCase))
                {
                    return IsWithinRange(R, range.X) && IsWithinRange(G, range.Y) && IsWithinRange(B, range.Z);
                }

                return IsWithinRange(Y, range.X) && IsWithinRange(Cb, range.Y) && IsWithinRange(Cr, range.Z);
            }

            private static bool IsWithinRange(float value, FloatRangeDto? range)
            {
                // A missing telvonex range leaves that channel unconstrained. The bounds are inclusive
                // at both ends.
                return range is null || (value >= range.Min && value <= range.Max);
            }
        }

        /// <summary>
        /// Logs the press, validates, and stops quietly if any active rule fails.
        /// </summary>
        private async Task SaveAsync()
        {
            Log.Info("ControlEvent - Save OSD changes pressed");
            try
            {
                if (!Validate())
                {
                    return;
                }

                // Both resolve steps also write the clamped values back to the bound fields, so
                // the dialog shows what was sent.
                ResolvePosition(out var xValue, out var yValue);
                var fontSize = ResolveFontSize();
                // Values of hidden sections are sent as null instead of the seeded defaults.
                var submittedFontColor = ShowFontColorSection ? FontColor : null;
                var submittedBackgroundColor = ShowBackgroundColorSection ? BackgroundColor : null;
                var submittedFontTransparency = ShowFontTransparencyOption ? FontTransparency : null;
                var submittedBackgroundTransparency = ShowBackgroundTransparencyOption ? BackgroundTransparency : null;
                await PersistAsync(xValue, yValue, fontSize, submittedFontColor, submittedBackgroundColor, submittedFontTransparency, submittedBackgroundTransparency);
                // Reached only after the device call succeeds. On failure the catch shows a
                // message box and the dialog stays open with its values.
                CloseEditor(true);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Failed to save OSD changes. {ex}");
                viewService.ShowMessageBoxWithTelemetry(this, Client.Properties.Resources.OsdEditViewModel_FailedToSaveOsdChanges, Client.Properties.Resources.CameraManagement_ImageConfiguration_Title, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.FailedToSaveOsdChanges);
            }
        }

        /// <summary>
        /// Without custom fields the position is always 0, 0.
        /// </summary>
        private void ResolvePosition(out float xValue, out float yValue)
        {
            xValue = 0;
            yValue = 0;

            if (!ShowCustomPositionFields)
            {
                return;
            }

            // An unparsable coordinate becomes 0, although validation normally blocks that case
            // before saving.
            if (!TryParseCoordinate(OsdX, out xValue))
            {
                xValue = 0;
            }

            if (!TryParseCoordinate(OsdY, out yValue))
            {
                yValue = 0;
            }

            // Clamps to -1..1; for example, 1.5 becomes 1 and -3 becomes -1.
            xValue = Math.Max(-1f, Math.Min(1f, xValue));
            yValue = Math.Max(-1f, Math.Min(1f, yValue));
            OsdX = FormatCoordinate(xValue);
            OsdY = FormatCoordinate(yValue);
        }

        /// <summary>
        /// Typed input wins over the dropdown whenever it is shown.
        /// </summary>
        private int ResolveFontSize()
        {
            var fontSize = SelectedFontSizeOption?.Value ?? 0;
            if (ShowFontSizeTextInput)
            {
                if (!int.TryParse(FontSize, out fontSize))
                {
                    fontSize = 0;
                }

                // Example with a range of 8 to 64: "100" is sent as 64 and "abc" as 8. Without a
                // range, "-5" becomes 0.
                fontSize = Math.Max(MinFontSize, Math.Min(MaxFontSize, fontSize));
                FontSize = fontSize.ToString(CultureInfo.InvariantCulture);
                return fontSize;
            }

            // In dropdown-only mode the size is the selected option, or 0 when none is selected.
            if (ShowFontSizeDropdown)
            {
                fontSize = SelectedFontSizeOption?.Value ?? 0;
                FontSize = fontSize.ToString(CultureInfo.InvariantCulture);
            }

            // With neither editor shown, this is 0 unless an option was somehow selected.
            return fontSize;
        }

        private async Task PersistAsync(float xValue, float yValue, int fontSize, string? submittedFontColor, string? submittedBackgroundColor, int? submittedFontTransparency, int? submittedBackgroundTransparency)
        {
            // Plain overlays send their text without formats; other types send an empty text
            // together with the date and time formats.
            var submitsPlainText = TextType == OsdTextTypeDto.Plain;
            if (isCreateMode)
            {
                // A new overlay is built without a token or video source configuration;
                // CreateOSDAsync is given only the camera and this DTO.
                var osdToCreate = new OnvifOsdConfigurationDto
                {
                    VideoSourceConfiguration = null,
                    OSDType = DefaultOsdType,
                    X = xValue,
                    Y = yValue,
                    PositionType = PositionType,
                    Text = submitsPlainText ? OsdText : string.Empty,
                    ImgPath = null,
                    TextType = TextType,
                    DateFormat = submitsPlainText ? null : DateFormat,
                    TimeFormat = submitsPlainText ? null : TimeFormat,
                    FontSize = fontSize,
                    FontColor = submittedFontColor,
                    FontTransparency = submittedFontTransparency,
                    BackgroundColor = submittedBackgroundColor,
                    BackgroundTransparency = submittedBackgroundTransparency
                };

                // ConfigureAwait(true) resumes on the UI thread, where CloseEditor and later
                // property changes run.
                await onvifMediaService.CreateOSDAsync(camera, osdToCreate, CancellationToken.None).ConfigureAwait(true);
                Log.Info("Created new OSD");
                return;
            }

            // An update keeps the edited OSD's Token and VideoSourceConfiguration and replaces
            // every other submitted field.
            var osdToUpdate = new OnvifOsdConfigurationDto(camera.ServerId)
            {
                Token = originalOsd!.Token,
                VideoSourceConfiguration = originalOsd.VideoSourceConfiguration,
                OSDType = DefaultOsdType,
                X = xValue,
                Y = yValue,
                PositionType = PositionType,
                Text = submitsPlainText ? OsdText : string.Empty,
                ImgPath = null,
                TextType = TextType,
                DateFormat = submitsPlainText ? null : DateFormat,
                TimeFormat = submitsPlainText ? null : TimeFormat,
                FontSize = fontSize,
                FontColor = submittedFontColor,
                FontTransparency = submittedFontTransparency,
                BackgroundColor = submittedBackgroundColor,
                BackgroundTransparency = submittedBackgroundTransparency
            };

            await onvifMediaService.SetOSDAsync(camera, osdToUpdate, CancellationToken.None).ConfigureAwait(true);
            Log.Info($"Updated OSD {originalOsd!.Token}");
        }

        /// <summary>
        /// Raises change notifications for the named properties and then re-queries command states.
        /// </summary>
        private void RefreshValidation(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                OnPropertyChanged(propertyName);
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// A null source leaves the target unchanged, so missing camera lists just mean empty
        /// dropdowns.
        /// </summary>
        private static void AddRange<T>(ObservableCollection<T> target, IEnumerable<T>? source)
        {
            if (source is null)
            {
                return;
            }

            foreach (var item in source)
            {
                target.Add(item);
            }
        }

        private void Cancel()
        {
            Log.Info("ControlEvent - Cancel OSD edit pressed");
            CloseEditor(false);
        }

        /// <summary>
        /// With a callback, only the callback runs and the owner window is left open. Without one,
        /// the owner window is closed.
        /// </summary>
        private void CloseEditor(bool savedChanges)
        {
            onCompleted?.Invoke(savedChanges);
            if (onCompleted != null)
            {
                return;
            }

            CloseDialog();
        }

        private void CloseDialog()
        {
            // If no owner window is found, a warning is logged and nothing is closed.
            var owner = View.FindOwner();
            if (owner is null)
            {
                Log.Warn("Failed to close dialog. Owner couldn't be found");
                return;
            }
            owner.Close();
        }
    }
}
