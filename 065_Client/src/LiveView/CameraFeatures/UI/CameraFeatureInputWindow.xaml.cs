namespace Client.LiveView.CameraFeatures.UI
{
    using System.Windows;

    /// <summary>
    /// Window asking the user for the parameters of a camera feature, one parameter view model at a time.
    /// </summary>
    public partial class CameraFeatureInputWindow : Window
    {
        public CameraFeatureInputWindow()
        {
            InitializeComponent();
        }
    }
}
