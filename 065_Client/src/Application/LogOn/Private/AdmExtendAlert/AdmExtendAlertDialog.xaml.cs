/*
 * Code-behind for the extension alert dialog, a ChromeWindow whose constructor only loads the
 * content its XAML defines.
 */
using Client.Common.RenderWindow;

namespace Client.Application.LogOn.Private.AdmExtendAlert
{
    /// <summary>
    /// Interaction logic for AdmExtendAlertDialog.xaml
    /// </summary>
    public partial class AdmExtendAlertDialog : ChromeWindow
    {
        public AdmExtendAlertDialog()
        {
            InitializeComponent();
        }
    }
}
