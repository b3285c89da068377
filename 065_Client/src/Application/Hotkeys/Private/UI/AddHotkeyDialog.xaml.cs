using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Telvonex.ClientCommunication.Prism;

using Client.Application.Hotkeys.Private.Data;
using Client.Application.Hotkeys.Settings;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.Properties;
using Client.Common;

namespace Client.Application.Hotkeys.Private.UI
{
    /// <summary>
    /// Interaction logic for AddHotkeyDialog.xaml
    /// </summary>
    public partial class AddHotkeyDialog
    {
        #region Private Fields

        /// <summary>
        /// Holds a reference to the key pattern handler.
        /// </summary>
        private readonly IKeyPatternHandler keyPatternHandler;

        /// <summary>
        /// A reference to the Hotkey settings.
        /// </summary>
        private readonly IHotkeyClientSettings hotkeyClientSettings;

        /// <summary>
        /// A reference to the keyboard handler instance.
        /// </summary>
        private readonly IHotkeyKeyboardHandler keyboardHandler;

        /// <summary>
        /// Set when a hotkey has just been assigned, so that the next key pattern update is not validated.
        /// </summary>
        private bool keyPatternAssigned;

        #endregion Private Fields

        #region Dependency Properties

        /// <summary>
        /// Holds the dependency property for the IsJoystickDevice property.
        /// </summary>
        public static readonly DependencyProperty IsJoystickDeviceProperty = DependencyProperty.Register("IsJoystickDevice", typeof(bool), typeof(AddHotkeyDialog));

        /// <summary>
        /// Holds the dependency property for the IsKeyboardDevice property.
        /// </summary>
        public static readonly DependencyProperty IsKeyboardDeviceProperty = DependencyProperty.Register("IsKeyboardDevice", typeof(bool), typeof(AddHotkeyDialog));

        /// <summary>
        /// Holds the dependency property for the IsJogShuttleDevice property.
        /// </summary>
        public static readonly DependencyProperty IsJogShuttleDeviceProperty = DependencyProperty.Register("IsJogShuttleDevice", typeof(bool), typeof(AddHotkeyDialog));

        /// <summary>
        /// Holds the dependency property for the IsKeypadDevice property.
        /// </summary>
        public static readonly DependencyProperty IsKeypadDeviceProperty = DependencyProperty.Register("IsKeypadDevice", typeof(bool), typeof(AddHotkeyDialog));

        /// <summary>
        /// Holds the dependency property for the Hotkey property.
        /// </summary>
        public static readonly DependencyProperty HotkeyProperty = DependencyProperty.Register("Hotkey", typeof(HotkeyDO), typeof(AddHotkeyDialog), new PropertyMetadata(HotkeyChanged));

        /// <summary>
        /// Holds the dependency property for the Workspaces property.
        /// </summary>
        public static readonly DependencyProperty WorkspacesProperty = DependencyProperty.Register("Workspaces", typeof(ObservableCollection<string>), typeof(AddHotkeyDialog), new PropertyMetadata(WorkspacesChanged));

        /// <summary>
        /// Holds the dependency property for the Functions property.
        /// </summary>
        public static readonly DependencyProperty FunctionsProperty = DependencyProperty.Register("Functions", typeof(ObservableCollection<HotkeyFunctionDO>), typeof(AddHotkeyDialog), new PropertyMetadata(FunctionsChanged));

        /// <summary>
        /// Holds the dependency property for the Hotkeys property.
        /// </summary>
        public static readonly DependencyProperty HotkeysProperty = DependencyProperty.Register("Hotkeys", typeof(ObservableCollection<HotkeyDO>), typeof(AddHotkeyDialog));

        /// <summary>
        /// Holds the dependency property for the WorkspacesView.
        /// </summary>
        private static readonly DependencyProperty WorkspacesViewProperty = DependencyProperty.Register("WorkspacesView", typeof(ListCollectionView), typeof(AddHotkeyDialog));

        /// <summary>
        /// Holds the dependency property for the FunctionssView.
        /// </summary>
        private static readonly DependencyProperty FunctionsViewProperty = DependencyProperty.Register("FunctionsView", typeof(ListCollectionView), typeof(AddHotkeyDialog));

        /// <summary>
        /// Holds the dependency property for the ParametersView.
        /// </summary>
        private static readonly DependencyProperty ParametersViewProperty = DependencyProperty.Register("ParametersView", typeof(ListCollectionView), typeof(AddHotkeyDialog));

        /// <summary>
        /// Holds the dependency property for the Parameters property.
        /// </summary>
        private static readonly DependencyProperty ParametersProperty = DependencyProperty.Register("Parameters", typeof(ObservableCollection<object>), typeof(AddHotkeyDialog), new PropertyMetadata(ParametersChanged));

        #endregion Dependency Properties

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AddHotkeyDialog"/> class.
        /// </summary>
        /// <param name="keyPatternHandler">
        /// A reference to the <see cref="IKeyPatternHandler"/> instance.
        /// </param>
        /// <param name="hotkeyClientSettings">
        /// A reference to the hotkeyclientsettings service.
        /// </param>
        /// <param name="keyboardHandler">
        /// A reference to the <see cref="IHotkeyKeyboardHandler"/> instance.
        /// </param>
        public AddHotkeyDialog(IKeyPatternHandler keyPatternHandler, IHotkeyClientSettings hotkeyClientSettings, IHotkeyKeyboardHandler keyboardHandler)
        {
            this.keyPatternHandler = keyPatternHandler;
            this.hotkeyClientSettings = hotkeyClientSettings;
            this.keyboardHandler = keyboardHandler;
            this.InitializeComponent();
        }

        #endregion Constructors and Destructor

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether it is a joystick device.
        /// </summary>
        public bool IsJoystickDevice
        {
            get
            {
                return (bool)this.GetValue(IsJoystickDeviceProperty);
            }

            set
            {
                this.SetValue(IsJoystickDeviceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is a keyboard device.
        /// </summary>
        public bool IsKeyboardDevice
        {
            get
            {
                return (bool)this.GetValue(IsKeyboardDeviceProperty);
            }

            set
            {
                this.SetValue(IsKeyboardDeviceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is a jog/shuttle device.
        /// </summary>
        public bool IsJogShuttleDevice
        {
            get
            {
                return (bool)this.GetValue(IsJogShuttleDeviceProperty);
            }

            set
            {
                this.SetValue(IsJogShuttleDeviceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is a keypad device.
        /// </summary>
        public bool IsKeypadDevice
        {
            get
            {
                return (bool)this.GetValue(IsKeypadDeviceProperty);
            }

            set
            {
                this.SetValue(IsKeypadDeviceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Hotkey.
        /// </summary>
        public HotkeyDO Hotkey
        {
            get
            {
                return (HotkeyDO)this.GetValue(HotkeyProperty);
            }

            set
            {
                this.SetValue(HotkeyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Workspaces.
        /// </summary>
        public ObservableCollection<string> Workspaces
        {
            get
            {
                return (ObservableCollection<string>)this.GetValue(WorkspacesProperty);
            }

            set
            {
                this.SetValue(WorkspacesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Functions.
        /// </summary>
        public ObservableCollection<HotkeyFunctionDO> Functions
        {
            get
            {
                return (ObservableCollection<HotkeyFunctionDO>)this.GetValue(FunctionsProperty);
            }

            set
            {
                this.SetValue(FunctionsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Hotkeys.
        /// </summary>
        public ObservableCollection<HotkeyDO> Hotkeys
        {
            get
            {
                return (ObservableCollection<HotkeyDO>)this.GetValue(HotkeysProperty);
            }

            set
            {
                this.SetValue(HotkeysProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the WorkspacesView.
        /// </summary>
        private ListCollectionView WorkspacesView
        {
            get
            {
                return (ListCollectionView)this.GetValue(WorkspacesViewProperty);
            }

            set
            {
                this.SetValue(WorkspacesViewProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the FunctionsView.
        /// </summary>
        private ListCollectionView FunctionsView
        {
            get
            {
                return (ListCollectionView)this.GetValue(FunctionsViewProperty);
            }

            set
            {
                this.SetValue(FunctionsViewProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ParametersView.
        /// </summary>
        private ListCollectionView ParametersView
        {
            get
            {
                return (ListCollectionView)this.GetValue(ParametersViewProperty);
            }

            set
            {
                this.SetValue(ParametersViewProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Parameters.
        /// </summary>
        private ObservableCollection<object> Parameters
        {
            get
            {
                return (ObservableCollection<object>)this.GetValue(ParametersProperty);
            }

            set
            {
                this.SetValue(ParametersProperty, value);
            }
        }

        #endregion Properties

        #region Set Dependency Values

        /// <summary>
        /// The callback method for when the Hotkey dependency property is changed.
        /// </summary>
        /// <param name="d">
        /// The dependency property where this method is defined.
        /// </param>
        /// <param name="e">
        /// The information about the dependency propery changed event.
        /// </param>
        private static void HotkeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var win = (AddHotkeyDialog)d;

            // Each new Hotkey value sets the title from its device type. For keyboards it also
            // subscribes once more to PreviewKeyDown.
            switch (((HotkeyDO)e.NewValue).DeviceType)
            {
                case HotkeyDeviceType.Joystick:
                    win.Title = Properties.Resources.Hotkeys_Joystick_Add_Title;
                    break;
                case HotkeyDeviceType.Keyboard:

                    win.Title = Properties.Resources.Hotkeys_Keyboard_Add_Title;
                    // Only keyboard devices route this window's PreviewKeyDown to the keyboard
                    // handler. Unloaded removes the handler for every device type; removing a
                    // delegate that was never added leaves the event unchanged.
                    win.PreviewKeyDown += win.keyboardHandler.KeyDownEventHandler;
                    break;
                case HotkeyDeviceType.Keypad:
                    win.Title = Properties.Resources.Hotkeys_Keypad_Add_Title;
                    break;
                case HotkeyDeviceType.JogShuttle:
                    win.Title = Properties.Resources.Hotkeys_JogShuttle_Add_Title;
                    break;
                default:
                    // Any device type not listed stops the dialog from being set up.
                    throw new NotSupportedException("The selected device is not supported.");
            }
        }

        /// <summary>
        /// The callback method for when the Workspaces dependency property is changed.
        /// </summary>
        /// <param name="d">
        /// The dependency property where this method is defined.
        /// </param>
        /// <param name="e">
        /// The information about the dependency propery changed event.
        /// </param>
        private static void WorkspacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var win = (AddHotkeyDialog)d;
            win.WorkspacesView = new ListCollectionView((ObservableCollection<string>)e.NewValue);
        }

        /// <summary>
        /// The callback method for when the Functions dependency property is changed.
        /// </summary>
        /// <param name="d">
        /// The dependency property where this method is defined.
        /// </param>
        /// <param name="e">
        /// The information about the dependency propery changed event.
        /// </param>
        private static void FunctionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (AddHotkeyDialog)d;
            var functions = (ObservableCollection<HotkeyFunctionDO>)e.NewValue;

            // Add parameters
            dialog.Parameters = AddHotkeyParameters(functions.ToList().FindAll(function => function.HasParameter));

            // A new view is built for each new Functions collection, so the sort and filter below
            // must be applied to every new view.
            dialog.FunctionsView = new ListCollectionView((ObservableCollection<HotkeyFunctionDO>)e.NewValue);
            dialog.FunctionsView.SortDescriptions.Add(new SortDescription("FunctionName", ListSortDirection.Ascending));

            // Is dynamic filter, this is the filter for the dynamic content in the comboboxes.
            dialog.FunctionsView.Filter = item => HotkeyFilterHelper.FilterActionOptions(item, dialog.Hotkeys, dialog.ComboBoxWorkspace.SelectedItem.ToString());
        }

        /// <summary>
        /// The callback method for when the Parameters dependency property is changed.
        /// </summary>
        /// <param name="d">
        /// The dependency property where this method is defined.
        /// </param>
        /// <param name="e">
        /// The information about the dependency propery changed event.
        /// </param>
        private static void ParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (AddHotkeyDialog)d;
            // A new Parameters collection replaces the view, so the filter is set again on every
            // change.
            dialog.ParametersView = new ListCollectionView((ObservableCollection<object>)e.NewValue);

            // Is dynamic filter, this is the filter for the dynamic content in the comboboxes.
            dialog.ParametersView.Filter = item => HotkeyFilterHelper.FilterParameterOptions(item, dialog.Hotkey.HotkeyFunction, dialog.Hotkeys);
        }

        #endregion Set Dependency Values

        /// <summary>
        /// Handles the AssignButton_Click event.
        /// </summary>
        /// <param name="sender">source of the event (object).</param>
        /// <param name="e">The arguments (EventArgs).</param>
        private void AssignButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ValidateHotkey() == ValidationResult.Ok)
            {
                // Workspace, display name and parameter are written only after validation passes,
                // just before the copy is taken.
                this.Hotkey.KeyPattern.WorkspaceId = this.ComboBoxWorkspace.SelectedItem as string;
                this.Hotkey.DisplayName = this.GetDisplayName();
                this.Hotkey.FunctionParameter = this.ComboBoxParameter.SelectedItem;

                // A clone is added so the dialog can keep editing its own Hotkey instance for the
                // next assignment without changing the entry already in Hotkeys.
                this.Hotkeys.Add((HotkeyDO)this.Hotkey.Clone());

                // The flag is set before Clear so the pattern update that follows the assignment
                // is not reported as invalid.
                this.keyPatternAssigned = true;
                this.keyPatternHandler.Clear();
                // Once the operator assigns a hotkey, default hotkeys are no longer to be loaded.
                this.hotkeyClientSettings.ShouldLoadDefaultHotkeys = false;

                // refresh functions 
                this.FunctionsView.Refresh();
                this.ParametersView.Refresh();
            }
        }

        /// <summary>
        /// Handles the ComboBoxWorkspace_SelectionChanged event.
        /// </summary>
        /// <param name="sender">source of the event (object).</param>
        /// <param name="e">The arguments (EventArgs).</param>
        private void ComboBoxWorkspace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.FunctionsView != null)
            {
                // The functions filter depends on the selected workspace.
                this.FunctionsView.Refresh();

                // Reset action combobox
                if (this.ComboBoxAction.Items.Count > 0)
                {
                    this.ComboBoxAction.SelectedItem = this.ComboBoxAction.Items[0];
                }
                else
                {
                    this.ComboBoxAction.SelectedItem = null;
                }
            }

            // We must manually trigger a validation as we create the HotkeyDO at a later point.
            if (!string.IsNullOrEmpty(this.Hotkey.KeyPattern.Pattern))
            {
                this.ValidateHotkey();
            }
        }

        private void ComboBoxAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ParametersView != null)
            {
                // The parameter filter uses the current function, so it is re-run before the first
                // parameter is selected.
                this.ParametersView.Refresh();
                this.ComboBoxParameter.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Handles the CloseButton_Click event.
        /// </summary>
        /// <param name="sender">source of the event (object).</param>
        /// <param name="e">The arguments (EventArgs).</param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// When the window loaded.
        /// </summary>
        /// <param name="sender">The element that triggers the Loaded event.</param>
        /// <param name="e">The RoutedEventArgs that describe the event.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Attach event handler to get KeyPatternUpdated events.
            this.keyPatternHandler.KeyPatternUpdated += this.KeyPatternUpdated;

            // Execution mode is off while the dialog is open and is turned back on at unload.
            this.keyPatternHandler.IsInExecutionMode = false;

            // Set the device configuration type based on the device.
            if (this.IsJoystickDevice)
            {
                this.keyPatternHandler.DeviceInConfiguration = HotkeyDeviceType.Joystick;
            }
            else if (this.IsJogShuttleDevice)
            {
                this.keyPatternHandler.DeviceInConfiguration = HotkeyDeviceType.JogShuttle;
            }
            else if (this.IsKeypadDevice)
            {
                this.keyPatternHandler.DeviceInConfiguration = HotkeyDeviceType.Keypad;
            }
            else
            {
                this.keyPatternHandler.DeviceInConfiguration = HotkeyDeviceType.Keyboard;
            }
        }

        /// <summary>
        /// When the window is unloaded.
        /// </summary>
        /// <param name="sender">The element that triggers the Unloaded event.</param>
        /// <param name="e">The RoutedEventArgs that describe the event.</param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing stops a closed dialog from receiving pattern updates from the handler.
            this.keyPatternHandler.KeyPatternUpdated -= this.KeyPatternUpdated;

            this.PreviewKeyDown -= this.keyboardHandler.KeyDownEventHandler;

            // Execution mode is restored and the pattern cleared, so a half-entered pattern does
            // not carry over.
            this.keyPatternHandler.IsInExecutionMode = true;
            this.keyPatternHandler.Clear();
        }

        /// <summary>
        /// Closes the dialog unless the key pattern has just been cleared.
        /// </summary>
        /// <param name="sender">value of sender</param>
        /// <param name="e">value of e</param>
        private void ExecuteEscCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // When the pattern has just been cleared, Esc only resets that flag. The next Esc
            // closes the dialog.
            if (this.Hotkey.KeyPattern.IsPatternCleared == false)
            {
                this.Close();
            }
            else
            {
                this.Hotkey.KeyPattern.IsPatternCleared = false;
            }
        }

        /// <summary>
        /// New key pattern from the device. 
        /// </summary>
        /// <param name="sender">A reference to the invoker</param>
        /// <param name="e">Keypattern event arguments.</param>
        private void KeyPatternUpdated(object sender, KeyPatternEventArgs e)
        {
            // Updates from other device types are ignored, except those tagged Any.
            if (this.Hotkey.DeviceType == e.DeviceType || e.DeviceType == HotkeyDeviceType.Any)
            {
                // The dialog keeps its own copy from Clone, so the Hotkey is not tied to the
                // handler's pattern object.
                this.Hotkey.KeyPattern = (KeyPatternDO)e.KeyPattern.Clone();

                // If not assigned by closing, validate.
                if (!this.keyPatternAssigned)
                {
                    this.ValidateHotkey();
                }
                else
                {
                    // Reset here so the skip applies to a single update only.
                    this.keyPatternAssigned = false;
                }
            }
        }

        private static ObservableCollection<object> AddHotkeyParameters(List<HotkeyFunctionDO> functions)
        {
            var cacheService = ServiceLocator.Get<ICacheService>();
            var selectionService = ServiceLocator.Get<Telvonex.ClientCommunication.Servers.IServerSelectionService>();
            // Views and cameras come from the caches of the currently selected server.
            var currentServerId = selectionService.SelectedServerId;

            var functionParameters = new ObservableCollection<object>();

            // Gather all parameters here. 
            foreach (var function in functions)
            {
                // Function kinds are matched by their localized display names from Resources.
                if (function.FunctionName == Properties.Resources.Function_GotoPreset)
                {
                    // Add presets (strings)
                    foreach (var param in function.AvailableParameters)
                    {
                        functionParameters.Add(param);
                    }
                }
                else if (function.FunctionName == Properties.Resources.Function_GotoView)
                {
                    // Add views (ViewGroupItems)
                    if (functionParameters.All(item => item.GetType() != typeof(ViewGroupItem)))
                    {
                        var cache = cacheService.GetCache<IViewCache>(currentServerId);
                        RootViewFrame root = cache.RootViewFrame;

                        foreach (var viewGroup in root.GetAllViewGroupItems())
                        {
                            functionParameters.Add(viewGroup);
                        }
                    }
                }
                else if (function.FunctionName == Properties.Resources.Function_GotoCamera)
                {
                    // Add camera_links (CameraModels)
                    ObservableCollection<CameraModel> cameraModels = cacheService.GetCache<ICameraCache>(currentServerId).List;

                    foreach (var camera in cameraModels)
                    {
                        functionParameters.Add(camera);
                    }
                }
            }

            return functionParameters;
        }

        /// <summary>
        /// This is called when validating the assign key.
        /// </summary>
        /// <returns>
        /// a validation result
        /// </returns>
        private ValidationResult ValidateHotkey()
        {
            var hotkeyValidationResult = ValidationResult.Ok;

            // Clear validation visual tree.
            Validation.ClearInvalid(BindingOperations.GetBindingExpression(this.TextBoxBinding, TextBox.TextProperty));

            // The checks run in a fixed priority: incomplete pattern, then no action, then no
            // parameter, then the pattern check against existing hotkeys. Each later check runs
            // only while the result is still Ok, so only the first failure is reported.
            if (!this.Hotkey.KeyPattern.IsPatternComplete)
            {
                hotkeyValidationResult = ValidationResult.IncompletePattern;
            }

            if (this.ComboBoxAction.SelectedItem == null && hotkeyValidationResult == ValidationResult.Ok)
            {
                hotkeyValidationResult = ValidationResult.NoActionSelected;
            }

            // A parameter is required only when the selected function has one.
            if (this.ComboBoxAction.SelectedItem != null && ((HotkeyFunctionDO)this.ComboBoxAction.SelectedItem).HasParameter && hotkeyValidationResult == ValidationResult.Ok)
            {
                if (this.ComboBoxParameter.SelectedItem == null)
                {
                    hotkeyValidationResult = ValidationResult.NoParameterSelected;
                }
            }

            if (hotkeyValidationResult == ValidationResult.Ok)
            {
                // The pattern check against Hotkeys runs only when all local checks pass. It
                // receives a clone of the pattern and the workspace of the hotkey's function.
                hotkeyValidationResult = HotkeyValidationHelper.ValidateKeyPattern((KeyPatternDO)this.Hotkey.KeyPattern.Clone(), this.Hotkey.HotkeyFunction.Workspace, this.Hotkeys);
            }

            if (hotkeyValidationResult != ValidationResult.Ok)
            {
                var message = string.Empty;
                switch (hotkeyValidationResult)
                {
                    case ValidationResult.Assigned:
                        message = Properties.Resources.Hotkeys_Validation_Assigned;
                        break;
                    case ValidationResult.AssignedPart:
                        message = Properties.Resources.Hotkeys_Validation_AssignedPart;
                        break;
                    case ValidationResult.IncompletePattern:
                                // Device flags are tested in the same order as in Window_Loaded,
                                // with keyboard as the fallback.
                                if (this.IsJoystickDevice)
                                {
                                    message = Properties.Resources.Hotkeys_Validation_Incomplete_Joystick;
                                }
                                else if (this.IsJogShuttleDevice)
                                {
                                    message = Properties.Resources.Hotkeys_Validation_Incomplete_JogDial;
                                }
                        else if (this.IsKeypadDevice)
                                {
                            message = Properties.Resources.Hotkeys_Validation_Incomplete_Keypad;
                                }
                                else
                                {
                            message = Properties.Resources.Hotkeys_Validation_Incomplete_Keyboard;
                        }
                        break;
                    case ValidationResult.NoActionSelected:
                                message = Properties.Resources.Hotkeys_Validation_NoAction;
                        break;
                    case ValidationResult.NoParameterSelected:
                        message = Properties.Resources.Hotkeys_Validation_NoParameter;
                        break;
                    // For joystick and jog/shuttle devices an empty pattern shows the same message
                    // as an incomplete one. Only keypad and keyboard have their own empty-pattern
                    // texts.
                    case ValidationResult.NullOrEmpty:
                                    if (this.IsJoystickDevice)
                                    {
                            message = Properties.Resources.Hotkeys_Validation_Incomplete_Joystick;
                                    }
                                    else if (this.IsJogShuttleDevice)
                                    {
                            message = Properties.Resources.Hotkeys_Validation_Incomplete_JogDial;
                                    }
                                else if (this.IsKeypadDevice)
                                    {
                            message = Properties.Resources.Hotkeys_Validation_NullEmpty_Keypad;
                                    }
                                    else
                                    {
                            message = Properties.Resources.Hotkeys_Validation_NullEmpty_Keyboard;
                        }
                        break;
                    default:
                        // Every ValidationResult other than Ok needs a case here; an unlisted
                        // value throws.
                        throw new ArgumentException("The validation result was not recognized");
                }

                // Mark Broken
                var expression = BindingOperations.GetBindingExpression(this.TextBoxBinding, TextBox.TextProperty);
                // The error is attached to the text box binding so the binding's validation
                // template shows the message.
                Validation.MarkInvalid(expression, new ValidationError(new ExceptionValidationRule(), this.TextBinding, message, null));
            }
            return hotkeyValidationResult;
            }

        /// <summary>
        /// Get a display name based on the parameters. 
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that is displayed in the dialog.
        /// </returns>
        private string GetDisplayName()
        {
            string displayName = this.ComboBoxAction.SelectedItem.ToString();
            // With no parameter items the display name is only the action text.
            string parameterText = this.ComboBoxParameter.HasItems ? this.ComboBoxParameter.SelectedItem.ToString() : string.Empty;

            int parameterNumber;
            if (Int32.TryParse(parameterText, out parameterNumber))
            {
                displayName += parameterNumber + 1; 
            }
            else
            {
                displayName += parameterText;
            }

            return displayName;
        }
    }
}
