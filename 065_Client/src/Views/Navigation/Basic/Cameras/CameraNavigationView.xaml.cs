namespace Client.Views.Navigation.Basic.Cameras
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CameraNavigationView.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Fixing this has a risk for breaking functionality and reduced readability, not worth the effort")]
    public partial class CameraNavigationView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraNavigationView" /> class.
        /// </summary>
        public CameraNavigationView()
        {
            // Builds the visual tree from the XAML markup; the view holds no other logic.
            this.InitializeComponent();
        }
    }
}
