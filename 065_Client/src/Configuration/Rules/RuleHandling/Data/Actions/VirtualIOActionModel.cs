/*
 * Action model that triggers a virtual I/O port on a device. It stores the port number and device
 * ID, and uses a device cache service taken from the service locator to turn them into a
 * description. If the device cannot be found, it logs a warning and returns a missing-device
 * message instead. Clone keeps Id and Version, while Copy passes null for both and keeps the
 * server, port and device.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class VirtualIOActionModel : ActionModel
    {
        private readonly IDeviceCacheService deviceCacheService;

        public VirtualIOActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.TriggerVirtualIo)
        {
            // Resolved once per instance, so the new objects made by Clone and Copy each fetch the
            // service again through this constructor.
            deviceCacheService = ServiceLocator.Get<IDeviceCacheService>();
        }

        public int? VirtualIOPort
        {
            get { return Get<int?>("VirtualIOPort"); }
            set { Set(value, "VirtualIOPort"); }
        }

        public int? DeviceId
        {
            get { return Get<int>("DeviceId"); }
            set { Set(value, "DeviceId"); }
        }

        public override string Description
        {
            get
            {
                // The device is looked up by this ID combined with the model's ServerId.
                var device = deviceCacheService.FindById(new DeviceId(DeviceId, ServerId));

                if (device == null)
                {
                    Log.Warn("Failed to get device by ID.");
                    return Resources.VirtualIO_Device_Missing_Error_Message;
                }

                // The resource text goes through Regex.Unescape first, so escapes written in it,
                // such as \n, become real characters. The port fills {0} and the device name fills
                // {1}, and a null port formats as empty text.
                return string.Format(CultureInfo.CurrentCulture,
                    Regex.Unescape(Resources.VirtualIO_Description_ToGoWithDevice),
                    VirtualIOPort, device.Name);
            }
        }

        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        public override object Clone()
        {
            return new VirtualIOActionModel(Id, Version, ServerId)
            {
                VirtualIOPort = VirtualIOPort,
                DeviceId = DeviceId
            };
        }

        public override object Copy()
        {
            return new VirtualIOActionModel(null, null, ServerId)
            {
                VirtualIOPort = VirtualIOPort,
                DeviceId = DeviceId
            };
        }
    }
}
