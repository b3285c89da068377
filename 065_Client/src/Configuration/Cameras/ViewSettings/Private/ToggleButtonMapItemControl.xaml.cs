using System.Windows.Controls;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// Interaction logic for ToggleButtonMapItemControl.xaml
    /// </summary>
    public partial class ToggleButtonMapItemControl : UserControl
    {
        #region Constructor

        /// <summary>
        /// UserControl constructor.
        /// </summary>
        public ToggleButtonMapItemControl() 
        {
            // The only content is the OverlayToggleButton named ToggleButton declared in the XAML.
            InitializeComponent();
        }

        #endregion Constructor
    }
}
