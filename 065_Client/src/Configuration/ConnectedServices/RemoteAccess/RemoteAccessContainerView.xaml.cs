using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.RemoteAccess
{
    /// <summary>
    /// Container view for remote access
    /// </summary>
    public partial class RemoteAccessContainerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAccessContainerView"/> class.
        /// </summary>
        public RemoteAccessContainerView()
        {
            // Only loads the XAML. This view adds no logic of its own.
            InitializeComponent();
        }
    }
}
