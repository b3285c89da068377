namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.DeviceActionList
{
    using Telvonex.Core.Logging;
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Management.DevicePassword;
    using Client.Management.DevicePassword.Internal;
    using Client.Properties;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using WindowsClientApi.DeviceHandling.UserHandling;

    /// <summary>
    /// What callers use of <see cref="DeviceActionListViewModel"/>.
    /// </summary>
    internal interface IDeviceActionListViewModel : IWizardPage<WizardState>
    {
        string RoleVisibilityText { get; }

        string EnablePtzControlText { get; }

        string ExcludeDevicesNotSelectedText { get; }

        bool ExcludeDevicesNotSelectedChecked { get; set; }

        ViewBase? DeviceActionView { get; set; }

        ObservableCollection<List<CellViewWithGrayOutOption>>? DeviceActionViewItemSource { get; set; }

        bool IsControllingPtzEnabled { get; set; }

        bool IsControllingPtz { get; set; }

        ObservableCollection<RoleViewModel> Roles { get; }

        RoleViewModel SelectedRole { get; set; }

        Visibility RoleVisibility { get; }
    }
}
