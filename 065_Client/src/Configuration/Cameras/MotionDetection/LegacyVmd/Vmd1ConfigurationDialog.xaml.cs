/*
 * Code-behind for the motion-detection configuration window: it loads the XAML and, when a
 * matching view model becomes the data context, hands it the named graph, detection control and
 * activity bar elements.
 */
using System.Windows;
using Client.Common.RenderWindow;
using Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd
{
    /// <summary>
    /// Interaction logic for Vmd1ConfigurationDialog.xaml
    /// </summary>
    public partial class Vmd1ConfigurationDialog : MediaChromeWindow
    {
        public Vmd1ConfigurationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any other new DataContext, including null, leaves the view model's properties untouched.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as IVmd1ConfigurationDialogViewModel;

            if (viewModel != null)
            {
                viewModel.ActivityGraph = ActivityGraph;
                viewModel.MotionDetectionView = MotionDetectionView;
                viewModel.PathActivityBar = PathActivityBar;
            }
        }
    }
}
