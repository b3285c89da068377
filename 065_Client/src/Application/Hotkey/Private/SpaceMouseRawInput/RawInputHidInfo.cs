/*
 * Mirrors the native HID device info fields in declaration order, exposing only vendor and product
 * ids.
 */
namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    public readonly struct RawInputHidInfo
    {
        private readonly int dwVendorId;

        private readonly int dwProductId;

        private readonly int dwVersionNumber;

        private readonly ushort usUsagePage;

        private readonly ushort usUsage;

        public int VendorId => dwVendorId;

        public int ProductId => dwProductId;
    }
}
