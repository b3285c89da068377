/*
 * Code-behind for a configuration dialog window. When its data context changes to an
 * IVmd1ConfigurationDialogViewModel, the window hands that view model its activity graph, motion
 * detection view and path activity bar controls from the XAML.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

using Telvonex.Core.Contracts;
using Client.Common.UI.Controls;
using Client.Common.RenderWindow;
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;
using System.Windows.Media;

using BitmapSource = System.Windows.Media.Imaging.BitmapSource;
using Color = System.Windows.Media.Color;
using Brush = System.Windows.Media.Brush;
using RenderTargetBitmap = System.Windows.Media.Imaging.RenderTargetBitmap;
using FormsScreen = System.Windows.Forms.Screen;
using Telvonex.Core.Logging;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.LiveView;
using Telvonex.Core;
#endregion

namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
    /// <summary>
    /// Interaction logic for Vmd1ConfigurationDialog.xaml
    /// </summary>
    public partial class Vmd1ConfigurationDialog : ChromeWindow
    {
        public Vmd1ConfigurationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A data context of any other type is ignored. A previous view model keeps its references
        /// to these controls after the context changes.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = e.NewValue as IVmd1ConfigurationDialogViewModel;
            if (vm != null)
            {
                vm.ActivityGraph = ActivityGraph;
                vm.MotionDetectionView = MotionDetectionView;
                vm.PathActivityBar = PathActivityBar;
            }
        }
    }
}
