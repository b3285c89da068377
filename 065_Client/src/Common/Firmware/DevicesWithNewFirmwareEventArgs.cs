/*
 * Event data that carries how many devices have new firmware, fixed when it is created.
 */
using System;

namespace Client.Common.Firmware
{
    public class DevicesWithNewFirmwareEventArgs : EventArgs
    {
        public DevicesWithNewFirmwareEventArgs(int quantity)
        {
            this.Quantity = quantity;
        }

        public int Quantity { get; private set; }
    }
}
