/*
 * Holds one device for the certificate-install dialogs as a checkable row. All identity and
 * address data is fixed at construction, so only the check state can change afterwards. The row
 * exposes a subset of its values to text filtering.
 */
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;

namespace Client.Management.Certificate.Management.Install
{
    public class DeviceViewModel : ViewModelBase, IFilterable
    {
        public DeviceViewModel(int id, bool isChecked, string displayAddress, string displayHostName,
            AddressAndPort addressAndPort,
            string hostName, string macAddress, string model, string manufacturer)
        {
            Id = id;
            IsChecked = isChecked;
            DisplayAddress = displayAddress;
            DisplayHostName = displayHostName;
            AddressAndPort = addressAndPort;
            HostName = hostName;
            MacAddress = macAddress;
            Model = model;
            Manufacturer = manufacturer;
        }

        public int Id { get; }

        /// <summary>
        /// The check state is the only property kept in the base class's Get/Set store. That makes
        /// it the one value a dialog can toggle after the row exists, and the others are get-only.
        /// </summary>
        public bool IsChecked
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string DisplayAddress { get; }

        public string DisplayHostName { get; }

        public AddressAndPort AddressAndPort { get; }
        public string HostName { get; }
        public string MacAddress { get; }
        public string Model { get; }
        public string Manufacturer { get; }

        /// <summary>
        /// Filtering sees model, manufacturer, address-and-port, hostname and MAC. The display
        /// strings and the numeric Id are not included, so they cannot be matched.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] {Model, Manufacturer, AddressAndPort, HostName, MacAddress};
        }
    }
}
