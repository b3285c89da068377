/*
 * Code-behind for the account settings view; after loading its XAML it sets the registration link
 * text.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.MyTelvonex
{
    public partial class MyTelvonexAccountView : UserControl
    {
        public MyTelvonexAccountView()
        {
            InitializeComponent();

            registrationLink.Text = "http://www.vendor.example/login/registration";
        }
    }
}
