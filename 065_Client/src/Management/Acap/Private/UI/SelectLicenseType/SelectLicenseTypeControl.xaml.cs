using System.Windows.Controls;
using Telvonex.Core.Contracts;
using Client.Common.Telemetering;
using Client.Properties;
using Client.Common.UI;

namespace Client.Management.Acap.Private.UI.SelectLicenseType
{
    /// <summary>
    /// Interaction logic for SelectLicenseTypeControl.xaml.
    /// </summary>
    public partial class SelectLicenseTypeControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectLicenseTypeControl"/> class.
        /// </summary>
        public SelectLicenseTypeControl()
        {
            // Loads the XAML layout; this code-behind holds no license state or logic.
            InitializeComponent();
        }
    }
}
