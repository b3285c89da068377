/*
 * Backs the hotkeys tab. It keeps a list of HotkeyViewModel items in step with the hotkey
 * settings, marks each item's keyboard, keypad, joystick and jog patterns as valid or not, tracks
 * which input devices are attached, and offers reset and print commands. OnLoaded fills the list
 * from the working hotkeys and then subscribes to settings, service and device events. OnUnloaded
 * releases the items and removes those handlers, so the two calls belong together. Items are
 * subscribed when added and unsubscribed when removed through the paths shown here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Tabs;

namespace Client.Application.Hotkey.HotkeyTab;

using Note = Client.Common.Telemetering.UserInteractionTelemetryResources;

public class HotkeyTabViewModel : TabViewModelBase
{
    private readonly IViewService viewService;
    private readonly Settings.IHotkeySettings hotkeySettings;
    private readonly CA.Core.ApplicationSettings.IProductInformation productInformation;
    private readonly IHotkeyValidator hotkeyValidator;
    private readonly IHotkeyService hotkeyService;

    /// <summary>
    /// Turns a settings model into its view model. It is called for every model seen, including
    /// ones that are then dropped.
    /// </summary>
    private readonly Func<Settings.HotkeyModel, HotkeyViewModel> hotkeyViewModelProvider;

    public HotkeyTabViewModel(
        IViewService viewService,
        Settings.IHotkeySettings hotkeySettings,
        CA.Core.ApplicationSettings.IProductInformation productInformation,
        IHotkeyValidator hotkeyValidator,
        IHotkeyService hotkeyService,
        Func<Settings.HotkeyModel,
            HotkeyViewModel> hotkeyViewModelProvider)
    {
        this.viewService = viewService;
        this.hotkeySettings = hotkeySettings;
        this.productInformation = productInformation;
        this.hotkeyValidator = hotkeyValidator;
        this.hotkeyService = hotkeyService;

        this.hotkeyViewModelProvider = hotkeyViewModelProvider;

        HotkeyList = [];
        Name = Properties.Resources.Hotkey_Configuration_Title;
        IconTemplateKey = Themes.Svg.IconKeys.HotkeyIconTemplate;
        // Joystick attachment is read only here. Keypad and jog attachment are read on each load
        // and are also set by attach events.
        IsJoystickAttached = Private.TelvonexJoystick.IsDeviceAttached();

        // Both commands can run only while the list holds at least one hotkey.
        ResetToDefaultCommand = new RelayCommand(ResetToDefault, () => HotkeyList.Any());
        PrintCommand = new RelayCommand(Print, () => HotkeyList.Any());
    }
    public override Tabs.Settings.TabIdentifier Identifier => Tabs.Settings.TabIdentifier.Hotkeys;
    public override string TelemetryName => Note.Hotkey;

    public override string AutomationId => "hotkeys";
    public override string HelpTopic => "hotkeys";

    public bool IsJoystickAttached
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsKeypadAttached
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsJogAttached
    {
        get => Get<bool>();
        set => Set(value);
    }

    public ConcurrentObservableCollection<HotkeyViewModel> HotkeyList
    {
        get => Get<ConcurrentObservableCollection<HotkeyViewModel>>();
        set => Set(value);
    }

    public ICommand ResetToDefaultCommand { get; }
    public ICommand PrintCommand { get; }

    /// <summary>
    /// The list is filled before the handlers are attached.
    /// </summary>
    public override void OnLoaded()
    {
        base.OnLoaded();

        InitHotkeyList();

        hotkeySettings.HotkeyAddedEvent += OnHotkeyAdded;
        hotkeySettings.HotkeyDeletedEvent += OnHotkeyDeleted;
        hotkeyService.HotkeyChanged += OnHotkeyChanged;
        Private.TelvonexKeypad.KeypadAttached += OnKeypadAttached;
        Private.TelvonexJogShuttle.JogAttached += OnJogAttached;

        IsKeypadAttached = Private.TelvonexKeypad.IsDeviceAttached();
        IsJogAttached = Private.TelvonexJogShuttle.IsDeviceAttached();
    }



    /// <summary>
    /// Each item is unsubscribed as it leaves the list, so it no longer listens for changes once
    /// the tab is gone.
    /// </summary>
    public override void OnUnloaded()
    {
        base.OnUnloaded();

        foreach (var h in HotkeyList)
        {
            h.Unsubscribe();
            HotkeyList.Remove(h);
        }

        hotkeySettings.HotkeyAddedEvent -= OnHotkeyAdded;
        hotkeySettings.HotkeyDeletedEvent -= OnHotkeyDeleted;
        hotkeyService.HotkeyChanged -= OnHotkeyChanged;
        Private.TelvonexKeypad.KeypadAttached -= OnKeypadAttached;
        Private.TelvonexJogShuttle.JogAttached -= OnJogAttached;
    }

    private void OnJogAttached(object sender, EventArgs e)
    {
        this.IsJogAttached = true;
    }

    private void OnKeypadAttached(object sender, EventArgs e)
    {
        this.IsKeypadAttached = true;
    }

    /// <summary>
    /// A model is added only when no item already represents it according to IsSame, and when its
    /// view model's action name differs from the no-permission text. Afterwards every pattern in
    /// the list is revalidated, because a new entry can change whether other patterns are unique.
    /// </summary>
    private void OnHotkeyAdded(object sender, HotkeyAddedEventArgs e)
    {
        foreach (var hotkeyModel in e.HotkeyModels)
        {
            var hotkeyViewModel = this.hotkeyViewModelProvider(hotkeyModel);

            if (!this.HotkeyList.Any(h => h.Hotkey.IsSame(hotkeyModel))
                && hotkeyViewModel.ActionName != Properties.Resources.Hotkey_NoPermission)
            {
                this.HotkeyList.Add(hotkeyViewModel);
                hotkeyViewModel.Subscribe();
            }
        }

        this.CheckInvalidPattern();
    }

    /// <summary>
    /// Models with no matching item are skipped. After removals the remaining patterns are
    /// revalidated, since removing one hotkey can make another's pattern unique again.
    /// </summary>
    private void OnHotkeyDeleted(object sender, HotkeyDeletedEventArgs e)
    {
        foreach (var hotkeyModel in e.HotkeyModels)
        {
            var hotkeyViewModel = this.HotkeyList.FirstOrDefault(h => h.Hotkey.IsSame(hotkeyModel));

            if (hotkeyViewModel is null)
            {
                continue;
            }

            hotkeyViewModel.Unsubscribe();
            this.HotkeyList.Remove(hotkeyViewModel);
        }

        this.CheckInvalidPattern();
    }

    private void OnHotkeyChanged(object sender, EventArgs e)
    {
        this.CheckInvalidPattern();
    }

    /// <summary>
    /// For every item, each of its four device patterns is checked against the whole list, so the
    /// work grows with the square of the list size.
    /// </summary>
    private void CheckInvalidPattern()
    {
        foreach (var hotkey in this.HotkeyList)
        {
            hotkey.IsKeyboardPatternValid = this.hotkeyValidator.IsPatternUnique(hotkey.KeyboardPattern,
                Client.Application.Hotkey.Settings.InputDevice.Keyboard,
                hotkey.Hotkey,
                this.HotkeyList);

            hotkey.IsKeypadPatternValid = this.hotkeyValidator.IsPatternUnique(hotkey.KeypadPattern,
                Client.Application.Hotkey.Settings.InputDevice.Keypad,
                hotkey.Hotkey,
                this.HotkeyList);

            hotkey.IsJoystickPatternValid = this.hotkeyValidator.IsPatternUnique(hotkey.JoystickPattern,
                Client.Application.Hotkey.Settings.InputDevice.Joystick,
                hotkey.Hotkey,
                this.HotkeyList);

            hotkey.IsJogPatternValid = this.hotkeyValidator.IsPatternUnique(hotkey.JogPattern,
                Client.Application.Hotkey.Settings.InputDevice.Jog,
                hotkey.Hotkey,
                this.HotkeyList);
        }
    }

    private void InitHotkeyList()
    {
        // The query is lazy, so the provider runs when AddRange enumerates it, after the old items
        // have been cleared. Items whose action name equals the no-permission text are left out,
        // matching the filter in OnHotkeyAdded. Patterns are not revalidated here.
        var hotkeyList = hotkeySettings.WorkingHotkeys.Select(hotkeyModel => this.hotkeyViewModelProvider.Invoke(hotkeyModel)).Where(h => h.ActionName != Properties.Resources.Hotkey_NoPermission);
        foreach (var h in this.HotkeyList)
        {
            h.Unsubscribe();
        }

        this.HotkeyList.Clear();
        this.HotkeyList.AddRange(hotkeyList);

        foreach (var h in this.HotkeyList)
        {
            h.Subscribe();
        }
    }

    private void ResetToDefault()
    {
        var result = this.viewService.ShowMessageBoxWithTelemetry(
            this,
            Properties.Resources.Hotkeys_RestoreDefaults,
            Properties.Resources.Hotkeys_RestoreDefaults_Title,
            MessageBoxButton.YesNo,
            MessageBoxImage.Warning,
            Note.ResetHotkeysToDefaultSettings);

        // Any answer other than Yes leaves the settings untouched.
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        // The settings are reset first so that the list rebuilt next reads the default working
        // hotkeys.
        hotkeySettings.ResetToDefault();
        InitHotkeyList();
    }

    private void Print()
    {
        var title = string.Format(
            CultureInfo.CurrentCulture,
            Properties.Resources.Hotkeys_PrintDialog_Title,
            this.productInformation.ProductUIName,
            Assembly.GetEntryAssembly().GetName().Version.ToString(2));

        var resourceLocation = "pack://application:,,,/Client;Component/Application/Hotkey/HotkeyTab/HotkeysFlowDocumentTemplate.xaml";

        // A new dictionary is loaded from the template XAML in the Client assembly on each print.
        // HotkeyPrinter checks that it has the flow document and column header entries.
        var printer = new HotkeyPrinter(new ResourceDictionary { Source = new Uri(resourceLocation, UriKind.Absolute) });
        printer.Print(title, HotkeyList);
    }
}
