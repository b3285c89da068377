/*
 * Contract implemented by GeneralControlViewModel for the general server settings. ServerTcpPort
 * and StreamingPort have only getters because they are derived from ServerHttpPort.
 * IsAutoProxyUsed and IsManualProxyUsed are two views of one proxy-mode choice, and PopulateValues
 * loads everything from ServerSettings.
 */
using System.ComponentModel;
using System.Windows;
using Admin.Data;
using Telvonex.UI.Mvvm;

namespace Admin.UI
{
    public interface IGeneralControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        #region Public properties

        string ServerHttpPort { get; set; }

        string ServerTcpPort { get; }

        string StreamingPort { get; }

        Visibility StreamingPortVisibility { get; }

        string ServerName { get; set; }

        bool IsAutoProxyUsed { get; set; }

        bool IsManualProxyUsed { get; set; }

        string ProxyAddress { get; set; }

        string ProxyPort { get; set; }

        bool IsBypassingLocal { get; set; }

        string ProxyExceptions { get; set; }

        bool IsModificationsAllowed { get; set; }

        #endregion

        void PopulateValues(ServerSettings serverSettings);
    }
}
