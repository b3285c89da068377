/*
 * Create file wizard summary page, exposing its summary table view model of names and parameters.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Summary;

using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private.UI.SummaryTable;

interface ISummaryControlViewModel : IWizardPage<WizardState>
{
    ISummaryTableControlViewModel SummaryTableControlViewModel { get; }
}
