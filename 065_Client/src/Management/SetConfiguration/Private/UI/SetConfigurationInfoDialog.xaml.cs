/*
 * Code-behind for an informational chrome window that only loads its XAML content when
 * constructed.
 */
using Client.Common.RenderWindow;

namespace Client.Management.SetConfiguration.Private.UI
{
    public partial class SetConfigurationInfoDialog : ChromeWindow
    {
        public SetConfigurationInfoDialog() : base()
        {
            InitializeComponent();
        }
    }
}
