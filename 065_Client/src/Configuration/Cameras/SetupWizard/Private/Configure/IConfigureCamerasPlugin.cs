/*
 * Defines the ordered pages of the camera configure step. Each plugin has a title, an image, an
 * attention flag and an Order value, gets wizard state when it is set up, navigated to or from,
 * and torn down, and is handed the camera.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.Configure {
    using System.Windows.Media;

    internal enum CameraConfigurePluginOrder {
        Summary = 0,
        Import = 1,
        Storage = 2,
        RecordingMethod = 3,
        Security = 4
    }

    /// <summary>
    /// Plugins report their place through Order, whose values run from Summary at 0 to Security at
    /// 4.
    /// </summary>
    internal interface IConfigureCamerasPlugin {
        ImageSource TitleImageSource { get; }
        string Title { get; }
        bool NeedsAttention { get; set; }
        CameraConfigurePluginOrder Order { get; }
        void NavigatedTo(SetupWizardState state);
        void NavigatedFrom(SetupWizardState state);
        void InitiateCamera(IConfigureDiscoveredCamera camera);
        void Initiate(SetupWizardState state);
        void Uninitiate(SetupWizardState state);
    }
}
