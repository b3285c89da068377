/*
 * Wizard page over WizardState that carries overlay settings: an enable flag, that flag's
 * visibility, the overlay text and a preview text.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Method
{
    internal interface IMethodViewModel : IWizardPage<WizardState>
    {
        bool EnableOverlay { get; set; }
        bool ShowEnableOverlay { get; set; }
        string OverlayText { get; set; }
        string OverlayPreviewText { get; set; }
    }
}
