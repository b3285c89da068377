namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.DeviceActionList
{
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList;
    using Client.Properties;
    using Telvonex.UI.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using Telvonex.Core.Threading;
    using System.Globalization;

    /// <summary>
    /// What callers use of <see cref="DeviceActionListViewModel"/>.
    /// </summary>
    internal interface IDeviceActionListViewModel : IWizardPage<WizardState>
    {
        string SkipUpdateIfCredentialsCannotBeVerifiedText { get; }

        string ExcludeDevicesNotSelectedText { get; }

        bool ExcludeDevicesNotSelectedChecked { get; set; }

        bool SkipUpdateIfCredentialsCannotBeVerifiedChecked { get; set; }

        ViewBase DeviceActionView { get; set; }

        ObservableCollection<List<CellViewWithGrayOutOption>> DeviceActionViewItemSource { get; set; }
    }
}
