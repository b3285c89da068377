/*
 * Code-behind for a WPF user control that only loads its XAML content.
 */
namespace ServiceControl.UI.General
{
    using System.Windows.Controls;

    public partial class GeneralControl : UserControl
    {
        public GeneralControl()
        {
            this.InitializeComponent();
        }
    }
}
