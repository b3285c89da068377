/*
 * Describes one decoder for the client: a fixed device id and a name, with capabilities, network
 * status and maintenance status filled in afterwards.
 */
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Decoder;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Common.RubicDecoder;

namespace Client.Common.Decoder
{
   public class DecoderModel : Notifier
   {
      public DecoderModel(IdDto id, string name)
      {
         this.DeviceId = id;
         Name = name;
      }

      public IdDto DeviceId { get; }

      public string Name
      {
         get => Get<string>();
         set => Set(value);
      }

      /// <summary>
      /// Unlike Name, these setters bypass Set, so changing them raises no notification.
      /// </summary>
      public DecoderCapabilityDto Capabilities { get; set; }
      public NetworkStatus NetworkStatus { get; set; }
      public MaintenanceStatus MaintenanceStatus { get; set; }
   }
}
