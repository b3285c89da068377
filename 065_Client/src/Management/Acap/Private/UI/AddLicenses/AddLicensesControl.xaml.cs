/*
 * Code-behind for the license page view; its constructor only calls InitializeComponent to load
 * the markup-defined layout.
 */
using System.Windows.Controls;

namespace Client.Management.Acap.Private.UI.AddLicenses
{
    public partial class AddLicensesControl : UserControl
    {
        public AddLicensesControl()
        {
            InitializeComponent();
        }
    }
}
