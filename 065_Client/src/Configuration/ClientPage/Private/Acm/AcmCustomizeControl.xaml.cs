/*
 * Code-behind for a WPF user control; the constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
namespace Client.Configuration.ClientPage.Private.Acm
{
    using System.Windows.Controls;

    public partial class AcmCustomizeControl : UserControl
    {
        public AcmCustomizeControl()
        {
            InitializeComponent();
        }
    }
}
