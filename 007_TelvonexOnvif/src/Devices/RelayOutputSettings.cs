/*
 * Immutable device-layer description of one relay output, keeping the delay time as the device's
 * raw string. ToString leaves Id out, so two relays with equal settings print the same.
 */
using System.Globalization;

namespace Telvonex.Onvif.Devices
{
    public class RelayOutputSettings
    {
        public RelayOutputSettings(RelayMode relayMode, string delayTime, RelayIdleState relayIdleState, RelayOutputId id)
        {
            RelayMode = relayMode;
            DelayTime = delayTime;
            RelayIdleState = relayIdleState;
            Id = id;
        }

        public RelayMode RelayMode { get; }
        public string DelayTime { get; }
        public RelayIdleState RelayIdleState { get; }
        public RelayOutputId Id { get; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RelayMode: {0}, DelayTime: {1}, RelayIdleState: {2}",
                this.RelayMode, DelayTime, this.RelayIdleState);
        }
    }
}
