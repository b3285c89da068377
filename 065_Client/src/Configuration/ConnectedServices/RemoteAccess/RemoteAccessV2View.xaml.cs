using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.RemoteAccess
{
    /// <summary>
    /// Configuration view for remote access V2
    /// </summary>
    public partial class RemoteAccessV2View : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAccessV2View"/> class.
        /// </summary>
        public RemoteAccessV2View()
        {
            // Only loads the XAML. This view adds no logic of its own.
            InitializeComponent();
        }
    }
}
