/*
 * Configuration wizard parameters page; Update takes the same arguments as
 * IParameterListControlViewModel.Update, whose isChecked checks every parameter.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Parameters;

using System.Collections.Generic;
using Client.Common.UI.Wizard;

interface IParametersControlViewModel : IWizardPage<WizardState>
{
    bool HasChanges { get; }

    void Update(IDictionary<string, string> parameterValues, bool isChecked, bool isShowAllParametersEnabled);
}
