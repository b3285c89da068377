/*
 * Dialog that collects a name for a new PTZ preset and closes with a true result only once the
 * name passes every check. The constructor focuses the name box and selects its text. The owner
 * must set CameraInfo and Presets before the add handler runs, because the handler reads both with
 * no null checks. The handler validates the bindings first. It then asks for confirmation if the
 * name matches an existing preset, and enforces a firmware-dependent length limit before setting
 * DialogResult.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core;
using CA.Core.Text;
using Client.Common.Cameras.Data;
using Client.Common.RenderWindow;
using Client.Common.UI.UIHelpers;
using Client.Properties;

namespace Client.Configuration.Cameras.PtzSettings
{
    public partial class AddPtzPresetDialog : ChromeWindow
    {
        /// <summary>
        /// Firmware version for camera FW less than 5.0 and firmware exception version
        /// </summary>
        private static readonly SoftwareVersion MaximumAffectedFirmwareVersion = new SoftwareVersion("5", "60", null, null, "\0");
        /// <summary>
        /// Firmware strictly above this version raises the preset name limit from 31 to 63
        /// characters.
        /// </summary>
        private static readonly SoftwareVersion OlderFirmwareVersionLessMemory = new SoftwareVersion("5", "00", null, null, "\0");

        /// <summary>
        /// This property and the two below are registered without metadata, so each defaults to
        /// null until the owner sets it.
        /// </summary>
        public static readonly DependencyProperty PresetNameProperty =
            DependencyProperty.Register("PresetName", typeof(string), typeof(AddPtzPresetDialog));

        public static readonly DependencyProperty PresetTokenProperty =
            DependencyProperty.Register("PresetToken", typeof(string), typeof(AddPtzPresetDialog));

        public static readonly DependencyProperty CameraInfoProperty =
            DependencyProperty.Register("CameraInfo", typeof(CameraModel), typeof(AddPtzPresetDialog));

        private readonly IViewService viewService;

        public AddPtzPresetDialog()
        {
            this.InitializeComponent();

            FocusManager.SetFocusedElement(this, this.TextBoxInputName);

            IDispatcherService dispatcherService = ServiceLocator.Get<IDispatcherService>();

            // Selecting the text is handed to the dispatcher service instead of being called
            // inline in the constructor.
            dispatcherService.BeginDispatchOnUIThread(() => this.TextBoxInputName.SelectAll());

            this.viewService = ServiceLocator.Get<IViewService>();
        }

        public string PresetName
        {
            get { return (string)this.GetValue(PresetNameProperty); }
            set { this.SetValue(PresetNameProperty, value); }
        }

        public string PresetToken
        {
            get { return (string)this.GetValue(PresetTokenProperty); }
            set { this.SetValue(PresetTokenProperty, value); }
        }

        public CameraModel CameraInfo
        {
            get { return (CameraModel)this.GetValue(CameraInfoProperty); }
            set { this.SetValue(CameraInfoProperty, value); }
        }

        public IEnumerable<PresetViewModel> Presets { get; set; }

        private void ExecuteAddPreset(object sender, RoutedEventArgs e)
        {
            if (!DataBindingHelper.ValidateAndUpdate(this))
            {
                return;
            }

            // A clash is checked against both the raw text and its EncodeFromUtf8ToUnicode form,
            // so either form matching an existing name triggers the prompt. Answering Yes keeps
            // the duplicate name and goes on to the length check.
            if (this.Presets.Any(p => p.Preset.Name == this.TextBoxInputName.Text) ||
                this.Presets.Any(p => p.Preset.Name == this.TextBoxInputName.Text.EncodeFromUtf8ToUnicode()))
            {
                string messageText = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                             Client.Properties.Resources.Ptz_NameExists, this.TextBoxInputName.Text);
                if (MessageBoxResult.No == this.viewService.ShowMessageBox(this,
                                             messageText,
                                             Client.Properties.Resources.Ptz_AddPresetTitle,
                                             MessageBoxButton.YesNo,
                                             MessageBoxImage.Exclamation))
                {
                    return;
                }
            }

            // Camera FW less than 5.0, limitation of preset name length is 31
            int maxLengthPresetName = 31;

            // The comparison is strictly greater, so firmware exactly at 5.00 keeps the
            // 31-character limit.
            if (this.CameraInfo.Device.FirmwareVersion > OlderFirmwareVersionLessMemory)
            {
                maxLengthPresetName = 63;
            }

            // The limit is measured on the encoded text and applies only below
            // MaximumAffectedFirmwareVersion. For example, a 40-character encoded name passes on
            // firmware 5.20 (limit 63) but is rejected on 5.00 (limit 31). At or above the maximum
            // version, no length check is made.
            if (this.CameraInfo.Device.FirmwareVersion < MaximumAffectedFirmwareVersion &&
                this.TextBoxInputName.Text.EncodeFromUtf8ToUnicode().Length > maxLengthPresetName)
            {
                this.viewService.ShowMessageBox(this,
                    Client.Properties.Resources.Ptz_NameTooLong, Client.Properties.Resources.Ptz_AddPresetTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }

            // Setting DialogResult closes a dialog shown with ShowDialog and returns true to the
            // caller. Each failed check above returns earlier and leaves the dialog open.
            this.DialogResult = true;
        }
    }
}
