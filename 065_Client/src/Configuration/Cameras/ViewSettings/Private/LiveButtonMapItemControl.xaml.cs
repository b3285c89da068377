using System.Windows.Controls;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// Interaction logic for LiveButtonMapItemControl.xaml
    /// </summary>
    public partial class LiveButtonMapItemControl : UserControl
    {
        #region Constructor

        /// <summary>
        /// UserControl constructor.
        /// </summary>
        public LiveButtonMapItemControl()
        {
            // The XAML declares no content, so this control shows nothing of its own.
            InitializeComponent();
        }

        #endregion Constructor
    }
}
