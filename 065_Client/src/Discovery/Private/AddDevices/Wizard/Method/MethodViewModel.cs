/*
 * Wizard page on which the user picks site-designer or quick installation; the choice is stored in
 * WizardState.IsSiteDesigner.
 */
using System.Linq;
using System.Threading.Tasks;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Discovery.Private.AddDevices.Wizard.Method
{
    internal class MethodViewModel : WizardPageViewModelBase<WizardState>, IMethodViewModel
    {
        public override string Title => Resources.MethodViewModel_Title;
        public bool IsSiteDesigner
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // The page is skipped when there are no cameras, or when every camera is a view area
            // by either flag or product type. Only forward entry reloads the choice from state, so
            // going back keeps the page's own value.
            if (!wizardState.Cameras.Any() ||
                wizardState.Cameras.All(c => c.Device.IsViewArea || c.Device.ProductType == WindowsClientApi.DeviceHandling.Devices.ProductType.ViewArea))
            {
                IsSkipped = true;
            }
            else if (direction == WizardDirection.Forward)
            {
                IsSiteDesigner = wizardState.IsSiteDesigner;
            }

            return Task.CompletedTask;
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            wizardState.IsSiteDesigner = IsSiteDesigner;
        }
    }
}
