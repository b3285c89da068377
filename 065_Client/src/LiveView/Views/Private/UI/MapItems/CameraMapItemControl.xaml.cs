using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.LiveView.Views.Private.UI.MapItems
{
    /// <summary>
    /// The camera map item control used to display a camera in Live View
    /// </summary>
    public partial class CameraMapItemControl : UserControl
    {
        public CameraMapItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Connection happens on Loaded, so the view model link is made again each time the control
        /// enters the tree.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // We need to explicitly connect this view to its view model
            // since it is used as a data template and doesn't implicitly get connected as other views do.
            ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
        }
    }
}
