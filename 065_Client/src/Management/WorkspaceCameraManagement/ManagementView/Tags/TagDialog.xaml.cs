/*
 * Code-behind for the tag dialog. On load it caps the window height at the working area of the
 * screen the window is on and focuses either the name box or the tag list, depending on which
 * option is checked. Focusing the name box checks the create option, and clicking either option
 * moves focus to that option's input.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Client.Common.RenderWindow;
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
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
            // The native handle is used to find the screen the window is currently on, so the cap
            // follows that monitor rather than the primary one.
            var helper = new WindowInteropHelper(this);
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(helper.Handle);
            System.Drawing.Rectangle workingArea = screen.WorkingArea;
            MaxHeight = workingArea.Height;

            if (CreateNewTag.IsChecked == true)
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
            // Keeps the option in step with where the user is typing, so focusing the name box
            // always switches to creating a tag.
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
