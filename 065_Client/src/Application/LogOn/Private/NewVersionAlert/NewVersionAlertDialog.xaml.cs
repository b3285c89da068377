/*
 * Code-behind for the new-version alert dialog, a ChromeWindow whose constructor only loads the
 * content its XAML defines.
 */
using Client.Common.RenderWindow;

namespace Client.Application.LogOn.Private.NewVersionAlert
{
    /// <summary>
    /// Interaction logic for NewVersionAlertDialog.xaml
    /// </summary>
    public partial class NewVersionAlertDialog : ChromeWindow
    {
        public NewVersionAlertDialog()
        {
            InitializeComponent();
        }
    }
}
