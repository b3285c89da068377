/*
 * Code-behind for the body-worn storage selection view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.BodyWorn.Storage
{
    public partial class BodyWornStorageSelectionView : UserControl
    {
        public BodyWornStorageSelectionView()
        {
            InitializeComponent();
        }
    }
}
