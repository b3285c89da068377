/*
 * Code-behind for the sign-out dialog window; it only loads the XAML-defined content.
 */
using System.Windows;

namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
    /// <summary>
    /// Interaction logic for MyTelvonexSignOutView.xaml
    /// </summary>
    public partial class MyTelvonexSignOutView : Window
    {
        public MyTelvonexSignOutView()
        {
            InitializeComponent();
        }
    }
}
