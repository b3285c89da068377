using System.Windows.Controls;
using Client.Common.UI.Wizard;

namespace Client.Management.Acap.Private.UI.SelectInstallBehavior
{
    /// <summary>
    /// Interaction logic for SelectInstallBehaviorControl.xaml.
    /// </summary>
    public partial class SelectInstallBehaviorControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectInstallBehaviorControl"/> class.
        /// </summary>
        public SelectInstallBehaviorControl()
        {
            InitializeComponent();
        }
    }
}
