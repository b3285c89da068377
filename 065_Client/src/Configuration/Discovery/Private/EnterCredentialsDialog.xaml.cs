using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Discovery.Private
{
    public partial class EnterCredentialsDialog : ChromeWindow
    {
        /// <summary>
        /// Only loads the XAML. The window holds no logic.
        /// </summary>
        public EnterCredentialsDialog()
        {
            InitializeComponent();
        }
    }
}
