/*
 * Runs the manual add-camera action on behalf of a given view model.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    using Telvonex.UI.Mvvm;

    internal interface IAddCameraManuallyService
    {
        void ExecuteAddManually(IViewModelBase viewModelBase);
    }
}
