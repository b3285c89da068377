/*
 * Code-behind for the parameter list view. After loading its XAML, it gets dialog settings for
 * this control type from DialogSettingsFactory and keeps them in a private "Settings" dependency
 * property. CreateDialogSettings is passed to the factory to build defaults that register the Name
 * and Value columns with their default widths.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using System.Windows;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows.Controls;

///
/// Interaction logic for ParameterListControl.xaml
///
internal partial class ParameterListControl
{
    private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(ParameterListControl));

    ///
    /// Initializes a new instance of the  class.
    ///
    public ParameterListControl()
    {
        this.InitializeComponent();
        this.Settings = DialogSettingsFactory.Acquire<ParameterListControl>(CreateDialogSettings);
    }

    private IDialogSettings Settings
    {
        get => (IDialogSettings)this.GetValue(SettingsProperty);
        set => this.SetValue(SettingsProperty, value);
    }

    private static DialogSettings CreateDialogSettings()
    {
        var settings = new DialogSettings();

        settings.Register("Name", DefaultColumnWidths.ParameterName, true);
        settings.Register("Value", DefaultColumnWidths.ParameterValue, true);

        return settings;
    }
}
