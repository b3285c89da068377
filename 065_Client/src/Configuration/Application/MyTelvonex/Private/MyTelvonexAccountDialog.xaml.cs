/*
 * Code-behind for the account dialog window: after loading its XAML it sets the registration link
 * text and gives the user name box initial focus.
 */
using System.Windows;
using System.Windows.Input;
using Client.Common.RenderWindow;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public partial class MyTelvonexAccountDialog : ChromeWindow
    {
        public MyTelvonexAccountDialog()
        {
            InitializeComponent();
            
            registrationLink.Text = "http://www.vendor.example/login/registration";

            FocusManager.SetFocusedElement(this, TextBoxUserName);
        }
    }
}
