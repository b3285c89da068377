/*
 * Code-behind for a chrome-styled dialog window; its constructor only loads the markup-defined
 * layout and adds no behavior.
 */
namespace Client.Configuration.Rules.ManualTriggerWizard;

using Client.Common.RenderWindow;
using Client.Common.UI.Controls;

/// <summary>
/// Interaction logic for AddButtonToMapsDialog.xaml
/// </summary>
public partial class AddButtonToMapsDialog : ChromeWindow
{
    public AddButtonToMapsDialog()
    {
        InitializeComponent();
    }
}
