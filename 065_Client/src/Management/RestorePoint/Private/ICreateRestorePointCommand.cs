namespace Client.Management.RestorePoint.Private
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Common;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
    using Client.Properties;
    using WindowsClientApi.Common;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// What callers use of <see cref="CreateRestorePointCommand"/>.
    /// </summary>
    internal interface ICreateRestorePointCommand : System.Windows.Input.ICommand
    {
    }
}
