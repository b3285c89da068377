/*
 * Code-behind for the camera list that clears the ListBox selection when a click lands on empty
 * space.
 */
namespace Client.Views.Navigation.Tree.Cameras
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using Client.Views.Navigation.Tree.Cameras.Behaviors;

    public partial class CameraNavigationView : UserControl
    {
        public CameraNavigationView()
        {
            this.InitializeComponent();
        }

        private void ListBox_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var element = (ListBox)sender;
            // A hit on the ScrollViewer itself rather than an item container means no item was
            // under the pointer.
            var hit = element.InputHitTest(e.GetPosition(element));
            if (hit is ScrollViewer)
            {
                element.SelectedItem = null;
            }
        }
    }
}
