namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Parameters
{
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
    using Client.Properties;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.Threading;
    using Client.Common.Telemetering;

    /// <summary>
    /// What callers use of <see cref="ParametersControlViewModel"/>.
    /// </summary>
    internal interface IParametersControlViewModel : IWizardPage<WizardState>
    {
        IParameterListControlViewModel ParameterListControlViewModel { get; }
    }
}
