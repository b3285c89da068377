/*
 * Code-behind for the tag tree control. A right-click on a tree item moves keyboard focus to that
 * item and marks the event handled.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Management.DeviceManagement.List.Tags
{
    public partial class TagsControl : UserControl
    {
        public TagsControl()
        {
            InitializeComponent();
        }

        private void OnMouseRightButtonDown(object sender, MouseEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            if (item is not null)
            {
                item.Focus();
                e.Handled = true;
            }
        }
    }
}
