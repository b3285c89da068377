/*
 * Code-behind for the organization picker control; it only loads the XAML-defined content that its
 * view model drives.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
    /// <summary>
    /// Interaction logic for OrganizationPickerView.xaml
    /// </summary>
    public partial class OrganizationPickerView : UserControl
    {
        public OrganizationPickerView()
        {
            InitializeComponent();
        }
    }
}
