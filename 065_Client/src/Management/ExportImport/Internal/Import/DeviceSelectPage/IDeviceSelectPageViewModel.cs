/*
 * A wizard page over WizardDataRoot that raises OnRequestToPerformImport. It holds a settable
 * async import delegate and a flag to auto-select devices when finished.
 */
using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;

namespace Client.Management.ExportImport.Internal.Import.DeviceSelectPage
{
    internal interface IDeviceSelectPageViewModel : IWizardPage<WizardDataRoot>
    {
        event EventHandler OnRequestToPerformImport;

        Func<Task> RequestPerformImportAsync { get; set; }

        bool AutoSelectDeviceWhenFinished { get; set; }
    }
}
