/*
 * Code-behind for the asset list dialog window; its constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;


using Client.Common.RenderWindow;

namespace Client.Application.AssetListExport
{
    /// <summary>
    /// Interaction logic for AssetListDialog.xaml
    /// </summary>
    public partial class AssetListDialog : ChromeWindow
    {
        public AssetListDialog()
        {
            this.InitializeComponent();
        }
    }
}
