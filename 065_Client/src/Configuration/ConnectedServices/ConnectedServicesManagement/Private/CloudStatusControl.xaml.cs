#nullable enable

using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
    /// <summary>
    /// Components for the Status part of the Connected Services tab.
    /// </summary>
    public partial class CloudStatusControl : UserControl
    {
        /// <summary>
        /// Creates a new CloudStatusControl
        /// </summary>
        public CloudStatusControl()
        {
            // Loads the layout declared in the XAML markup; this control adds no behaviour in
            // code.
            InitializeComponent();
        }
    }
}
