using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace ServiceControl.UI.General
{
    /// <summary>
    /// The General tab: ports, server name, firewall (GeneralControlViewModel).
    /// </summary>
    public interface IGeneralControlViewModel : IViewModelBase
    {
        string ServerHttpPort { get; set; }
        string PortRangeEndPort { get; set; }
        string PortsNote { get; set; }
        string ReverseProxyPort { get; set; }
        string ServerName { get; set; }
        bool IsModificationsAllowed { get; set; }
        bool ShowReverseProxyPortSetting { get; set; }
        bool IsBasePortChanged { get; }
        ICommand ShowFullPortListCommand { get; }
        bool IsFirewallConfigured { get; set; }
        void PopulateValues(ServiceControl.Data.ServerSettings serverSettings);
    }
}
