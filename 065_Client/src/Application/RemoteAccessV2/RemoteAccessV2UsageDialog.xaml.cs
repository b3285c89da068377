/*
 * Code-behind for a dialog derived from ChromeWindow; the constructor only loads its XAML-defined
 * content.
 */
using Client.Common.RenderWindow;

namespace Client.Application.RemoteAccessV2
{
    public partial class RemoteAccessV2UsageDialog : ChromeWindow
    {
        public RemoteAccessV2UsageDialog()
        {
            InitializeComponent();
        }
    }
}
