/*
 * Code-behind for the summary table that obtains its column-width settings under the key
 * ConfigureCameras_Summary and exposes them through a private dependency property. Seven columns
 * are registered with default widths taken from DefaultColumnWidths.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.View;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Summary
{
    public partial class SummaryView : UserControl
    {
        /// <summary>
        /// Registered on SummaryView with no metadata, so its default is null until the constructor
        /// assigns a value.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            nameof(Settings),
            typeof(IDialogSettings),
            typeof(SummaryView));

        public SummaryView()
        {
            // Assigned before InitializeComponent so the settings already exist when the XAML
            // content is built; CreateColumnSettings is passed as a delegate rather than called
            // here, leaving it to Acquire to decide when to use it.
            this.Settings = DialogSettingsFactory.Acquire<SummaryView>(
                "ConfigureCameras_Summary",
                CreateColumnSettings);
            
            this.InitializeComponent();
        }
        
        private IDialogSettings Settings
        {
            get => (IDialogSettings)this.GetValue(SettingsProperty);
            set => this.SetValue(SettingsProperty, value);
        }

        private static DialogSettings CreateColumnSettings()
        {
            var settings = new DialogSettings();

            settings.Register("Name", DefaultColumnWidths.CameraName);
            settings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer);
            settings.Register("Model", DefaultColumnWidths.DeviceModel);
            settings.Register("Address", DefaultColumnWidths.DeviceAddress);
            settings.Register("RecordingMethod", DefaultColumnWidths.RecordingMethod);
            settings.Register("Storage", DefaultColumnWidths.Storage);
            settings.Register("KeepForDays", DefaultColumnWidths.KeepForDays);

            return settings;
        }
    }
}
