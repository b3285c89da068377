/*
 * Status for a camera that needs no action, so its description is always empty.
 */
using Client.Configuration.Discovery;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.SetupWizard.Status
{
    public class OkStatus : ViewModelBase, IStatusViewModel
    {
        public string Description { get { return string.Empty; } }
    }
}
