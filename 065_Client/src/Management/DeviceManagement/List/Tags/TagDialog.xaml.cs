/*
 * Code-behind for the tag dialog. On load it caps the window height at the working area of the
 * screen the window opens on, then focuses either the name box or the tag list, depending on which
 * option is checked.
 */
using System.Windows;
using Client.Common.RenderWindow;
using System.Windows.Interop;
using System.Windows.Controls;

namespace Client.Management.DeviceManagement.List.Tags
{
    /// <summary>
    /// Interaction logic for TagDialog.xaml
    /// </summary>
    public partial class TagDialog : ChromeWindow
    {
        public TagDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var interopHelper = new WindowInteropHelper(this);
            var screen = System.Windows.Forms.Screen.FromHandle(interopHelper.Handle);
            MaxHeight = screen.WorkingArea.Height;

            if (CreateNewTag.IsChecked.GetValueOrDefault())
            {
                TagName.Focus();
            }
            else
            {
                TagsList.Focus();
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Putting focus in the name box switches the dialog to creating a new tag.
            CreateNewTag.IsChecked = true;
        }

        private void CreateNewTag_Click(object sender, RoutedEventArgs e)
        {
            TagName.Focus();
        }

        private void UseExistingTag_Click(object sender, RoutedEventArgs e)
        {
            TagsList.Focus();
        }
    }
}
