/*
 * Pairs a Telvonex identity with an online flag that can be true, false or null. Both properties
 * stay writable after construction.
 */
using WindowsClientApi.Common.SystemSettings;

namespace Client.Common.Firmware.Private
{
    internal class FirmwareUpdateSource
    {
        public FirmwareUpdateSource(TelvonexIdentityDto identity, bool? isOnline)
        {
            Identity = identity;
            IsOnline = isOnline;
        }

        public TelvonexIdentityDto Identity { get; set; }
        public bool? IsOnline { get; set; }
    }
}
