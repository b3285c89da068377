/*
 * Code-behind for a UserControl whose constructor only builds its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.ClientPage.Private.Acs.General
{
    public partial class ClientCustomizeView : UserControl
    {
        public ClientCustomizeView()
        {
            InitializeComponent();
        }
    }
}
