/*
 * Picks a command handler for a HID device from its product ID. The joystick PID yields a
 * Joystick_CommandHandler and the keypad PID yields a Keypad_CommandHandler, in both cases only
 * when the device exposes a command interface.
 */
using System;

namespace WellaVan.Interface.ICommand
{
    /// <summary>
    /// Generic Command-Handler-Interface for USB-HID Devices without HOST-Commands.
    /// </summary>
    public static class Mavic_CommandHandler
    {
        /// <summary>
        /// Define USB Characteristics
        /// Firmware supported Products
        /// </summary>
        public const UInt16 USB_Joystick_PID = 0x3215;
        public const UInt16 USB_Keypad_PID = 0x3216;


        /// <summary>
        /// Returns null for a null interface, for any other PID, or for a device without a command
        /// interface. Creating the keypad handler can block until the keypad replies.
        /// </summary>
        public static Mavic_CommandHandler_Base GetHandler(HIDInterfaceDetails TargetDeviceInterface)
        {
            if(TargetDeviceInterface!= null)
            {
                //Check PID 
                if((TargetDeviceInterface.PID == USB_Joystick_PID) || (TargetDeviceInterface.PID == USB_Keypad_PID))
                {
                    //Check Command ID
                    if(Welvonix_USB_Device.isInterfaceAvailable(TargetDeviceInterface, eWELVONIX_USB_Device_TargetInterface.IF_Command))
                    {
                        if(TargetDeviceInterface.PID == USB_Joystick_PID)
                        {
                            return new Joystick_CommandHandler(TargetDeviceInterface);
                        }
                        else if (TargetDeviceInterface.PID == USB_Keypad_PID)
                        {
                            return new Keypad_CommandHandler(TargetDeviceInterface);
                        }
                    }
                }
            }
            return null;
            
        }

    }
}
