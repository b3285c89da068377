namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.SessionInitiationProtocol.TableGuiTypes;
    using Client.Properties;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;

    /// <summary>
    /// What callers use of <see cref="ActionPlanViewModel"/>.
    /// </summary>
    public interface IActionPlanViewModel : IWizardPage<SipConfigurationWizardState>
    {
        ViewBase DeviceActionView { get; set; }

        ObservableCollection<List<CellViewWithGrayOutOption>> DeviceActionViewItemSource { get; set; }

        string IncludeOnlySelectedDevicesText { get; }

        bool IncludeOnlySelectedDevicesChecked { get; set; }

        System.Windows.Visibility ExcludeDevicesNotSelectedVisibility { get; set; }
    }
}
