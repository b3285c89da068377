/*
 * Client-side model of one network video decoder, built by DecoderService from a cached device;
 * Name is stored through the Notifier base's Get and Set, while the id, capabilities and statuses
 * are plain properties.
 */
using WindowsClientApi.Common;
using WindowsClientApi.Common.RubicDecoder;
using WindowsClientApi.DeviceHandling.Devices;

using Telvonex.UI.Mvvm;

namespace Client.Common.RubicDecoder {
    public class DecoderModel : Notifier {
        public DecoderModel(IdDto id, string name) {
            this.DeviceId = id;
            this.Name = name;
        }

        public IdDto DeviceId { get; }
        public string Name { get => Get<string>(nameof(Name)); set => Set(value, nameof(Name)); }
        public DecoderCapabilityDto Capabilities { get; set; }
        public NetworkStatus NetworkStatus { get; set; }
        public MaintenanceStatus MaintenanceStatus { get; set; }
    }
}
