namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.Json;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using CA.Core.Telemetring;
    using Client.Application.Settings;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;
    using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

    /// <summary>
    /// What callers use of <see cref="SipConfigurationWizardCommand"/>.
    /// </summary>
    internal interface ISipConfigurationWizardCommand : System.Windows.Input.ICommand
    {
    }
}
