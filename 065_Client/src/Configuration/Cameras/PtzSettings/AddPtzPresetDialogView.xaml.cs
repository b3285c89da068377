/*
 * Code-behind for the add-preset dialog view; it only loads the content defined in XAML.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;


namespace Client.Configuration.Cameras.PtzSettings;

public partial class AddPtzPresetDialogView
{
    public AddPtzPresetDialogView()
    {
        InitializeComponent();
    }
}
