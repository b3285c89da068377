/*
 * Code-behind for the asset list export view; its constructor only loads the layout defined in the
 * matching XAML.
 */
using System.Windows.Controls;

namespace Client.Application.AssetListExport
{
    /// <summary>
    /// Interaction logic for AssetListExportView.xaml
    /// </summary>
    public partial class AssetListExportView : UserControl
    {
        public AssetListExportView()
        {
            InitializeComponent();
        }
    }
}
