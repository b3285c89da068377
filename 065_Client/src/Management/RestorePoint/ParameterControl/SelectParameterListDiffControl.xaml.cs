/*
 * Code-behind for a WPF control that exposes an IDialogSettings dependency property. At
 * construction it fills that property from DialogSettingsFactory, keyed on this control's type. A
 * creation callback registers three columns: parameter name, current value and new value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.RestorePoint.ParameterControl
{
    public partial class SelectParameterListDiffControl
    {
        /// <summary>
        /// The registered name "Settings" must match the CLR wrapper below so that XAML bindings
        /// and GetValue/SetValue use the same property.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(SelectParameterListDiffControl));

        public SelectParameterListDiffControl()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so the settings are assigned once the XAML tree
            // exists. CreateDialogSettings is passed in as the callback that builds the settings.
            this.Settings = DialogSettingsFactory.Acquire<SelectParameterListDiffControl>(CreateDialogSettings);
        }

        public IDialogSettings Settings
        {
            get { return (IDialogSettings) this.GetValue(SettingsProperty); }
            set { this.SetValue(SettingsProperty, value); }
        }

        private static DialogSettings CreateDialogSettings()
        {
            var settings = new DialogSettings();

            // Current and new values share the ParameterValue default width, so the two value
            // columns start out the same size.
            settings.Register("Name", DefaultColumnWidths.ParameterName, true);
            settings.Register("CurrentValue", DefaultColumnWidths.ParameterValue, true);
            settings.Register("NewValue", DefaultColumnWidths.ParameterValue, true);

            return settings;
        }
    }
}
