/*
 * Read-only display wrapper for an IOPortModel. Most values are forwarded live from the model,
 * while the device display name and the initial state are captured once at construction. State can
 * then be changed on its own, and StateAsString is recomputed from the model's state names.
 */
using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Server.UserPermission.Data;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.IO.Data
{
    /// <summary>
    /// Readonly View Model for an IO Port.
    /// </summary>
    public class PortViewModel : ViewModelBase, IFilterable
    {
        public PortViewModel(IOPortModel portDo, string serverName)
        {
            // Both checks are needed because Id reads PortDo.Id!.Value and would fail without an
            // id.
            Parameter.RequiresNotNull(portDo);
            Parameter.Requires(portDo.Id.HasValue);
            PortDo = portDo;
            State = portDo.State;
            // For example, device "Cam1" on server "Main" becomes "Cam1 (Main)".
            DeviceDisplayName = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", PortDo.Device.Name, serverName);
        }

        public IOPortModel PortDo { get; }

        public int Id => PortDo.Id!.Value;

        public string Name => PortDo.Name;
        public ComparableName SortableName => PortDo.SortableName;
        public ServerId ServerId => PortDo.ServerId;

        public string DeviceDisplayName { get; }
        public ComparableName DeviceSortableName => PortDo.Device.SortableName;

        public string TypeAsString => PortDo.TypeAsString;
        public string PortIdentifier => PortDo.PortIdentifier;
        public TotalUserIOPortPrivileges UserPrivileges => PortDo.UserPrivileges;
        public bool IsOutput => PortDo.IsOutput;
        public bool IsInput => PortDo.IsInput;
        public bool IsEnabled => PortDo.IsEnabled;

        public IOState State
        {
            get => Get<IOState>();
            set
            {
                Set(value);
                // StateAsString is computed, so without this notification bound views would keep
                // showing the old text.
                OnPropertyChanged(nameof(StateAsString));
            }
        }
        /// <summary>
        /// Uses this view model's State, not PortDo.State, so text can change without touching the
        /// model.
        /// </summary>
        public string StateAsString => PortDo.GetStateAsPlainString(State);

        /// <inheritdoc />
        public object[] GetFilterableObjects()
        {
            // A string[] is stored as object[] through array covariance.
            object[] objects = new string[]
            {
                Name, StateAsString, TypeAsString, DeviceDisplayName
            };
            return objects;
        }
    }
}
