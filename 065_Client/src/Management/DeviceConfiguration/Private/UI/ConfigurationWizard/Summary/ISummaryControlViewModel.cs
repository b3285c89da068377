namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Summary
{
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceConfiguration.Private.UI.SummaryTable;
    using Client.Properties;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// What callers use of <see cref="SummaryControlViewModel"/>.
    /// </summary>
    internal interface ISummaryControlViewModel : IWizardPage<WizardState>
    {
        ISummaryTableControlViewModel SummaryTableControlViewModel { get; }
    }
}
