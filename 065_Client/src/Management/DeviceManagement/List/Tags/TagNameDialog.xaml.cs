/*
 * Code-behind for the tag name dialog; it only loads its XAML.
 */
using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Management.DeviceManagement.List.Tags
{
    /// <summary>
    /// Interaction logic for TagNameDialog.xaml
    /// </summary>
    public partial class TagNameDialog : ChromeWindow
    {
        public TagNameDialog()
        {
            InitializeComponent();
        }
    }
}
