/*
 * Code-behind for the server choice control: a mouse down on the outer area around either combo
 * box checks that box's radio button, and clicking a radio button focuses its combo box. For the
 * remote servers box the mouse down also focuses it, while for the server list it opens the
 * drop-down.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Application.LogOn.Private.UI
{
    public partial class ChooseServerControl
    {
        public ChooseServerControl()
        {
            InitializeComponent();
        }

        private void Outer_RemoteServersComboBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RemoteServersRadioButton.IsChecked = true;
            RemoteServersComboBox.Focus();
        }

        private void Outer_ServerListComboBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ServerListRadioButton.IsChecked = true;
            ServerListComboBox.IsDropDownOpen = true;
        }

        private void RemoteServersRadioButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            RemoteServersComboBox.Focus();
        }

        private void ServerListRadioButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ServerListComboBox.Focus();
        }
    }
}
