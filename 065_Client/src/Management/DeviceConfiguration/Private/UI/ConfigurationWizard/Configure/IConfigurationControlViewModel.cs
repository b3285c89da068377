namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure
{
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;
    using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.ActionRules;
    using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Additional;
    using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Parameters;
    using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom;
    using Client.Properties;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// What callers use of <see cref="ConfigurationControlViewModel"/>.
    /// </summary>
    internal interface IConfigurationControlViewModel : IWizardPage<WizardState>
    {
        IValueFromControlViewModel ValueFromControlViewModel { get; }

        int TabIndex { get; set; }
    }
}
