namespace Client.Configuration.Server.License
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Application.ApplicationWindow;
    using Client.Application.LogOn;
    using Client.Common.Cache;
    using Client.Configuration.Server.License.Data;
    using Client.Configuration.Server.License.UI;
    using Client.Configuration.Server.UserPermission;
    using Client.Properties;
    using WindowsClientApi.Video.Licensing;

    /// <summary>
    /// What callers use of <see cref="LicenseStartCheck"/>.
    /// </summary>
    public interface ILicenseStartCheck
    {
        Task ShowLicenseWindowAsync(IViewModelBase owner, LogOnResult logOnResult, LicenseStatusDO licenseStatus);

        bool ShouldContinue(LogOnResult logOnResult, LicenseStatusDO licenseStatus);
    }
}
