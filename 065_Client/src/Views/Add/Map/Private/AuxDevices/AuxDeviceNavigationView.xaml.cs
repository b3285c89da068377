using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Views.Add.Map.Private.AuxDevices
{
    public partial class AuxDeviceNavigationView
    {
        public AuxDeviceNavigationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A click that lands on the ScrollViewer itself, not on an item, clears the selection.
        /// </summary>
        private void ListBox_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // We cannont remove all the Arrows from a ListBox, therefor we had to implement this behavior if a user clicks on a arrow then the item must not be selected.
            var listBox = (ListBox)sender;
            var result = listBox.InputHitTest(e.GetPosition(listBox));
            if (result is ScrollViewer)
            {
                listBox.SelectedItem = null;
            }
        }
    }
}
