namespace Client.Management.Firmware.Private
{
    using Telvonex.UI;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Common.ClientRegistry;
    using Client.Common.UI.ValidationRules;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Management.Firmware.Private.Rollback;
    using Client.Properties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Exception = System.Exception;
    using WindowsClientApi.Common;
    using Client.Common;
    using MessageBox = System.Windows.MessageBox;

    /// <summary>
    /// What callers use of <see cref="FirmwareRollbackCommand"/>.
    /// </summary>
    internal interface IFirmwareRollbackCommand : System.Windows.Input.ICommand
    {
    }
}
