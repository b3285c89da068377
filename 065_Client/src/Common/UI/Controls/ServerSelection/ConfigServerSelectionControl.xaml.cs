/*
 * Code-behind for a XAML-defined control; it only loads its markup.
 */
namespace Client.Common.UI.Controls.ServerSelection;

public sealed partial class ConfigServerSelectionControl
{
    public ConfigServerSelectionControl()
    {
        InitializeComponent();
    }
}
