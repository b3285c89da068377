using System;

namespace WellaVan.Interface.ICommand
{
    /// <summary>
    /// Generic Command-Handler-Interface for USB-HID Devices without HOST-Commands.
    /// </summary>
    public abstract class Mavic_CommandHandler_Base : IDisposable
    {
        /// <summary>
        /// Generic Property request for Device Type
        /// </summary>
        public abstract eDeviceType TargetDevice
        {
            // In the handlers shown, this is Joystick until the first parameter set arrives from
            // the device, even for the keypad.
            get;
        }

        /// <summary>
        /// Generic Property for Enabling/Disabling the Set's Backlight
        /// </summary>       
        public abstract bool Backlight_Enabled
        {
            // In the handlers shown, setters do nothing until a parameter set has been received.
            get;
            set;
        }

        /// <summary>
        /// Generic Property for Setting Intensity of Backlight
        /// </summary>
        public abstract byte Backlight_Brightness
        {
            get;
            set;

        }

        /// <summary>
        /// Generic destructor of Command-Handler
        /// </summary>
        public abstract void Dispose();        

        /// <summary>
        /// Check USB-Device connection
        /// </summary>
        /// <returns>False = USB CMD-Handler-Instance does not exist.</returns>
        public abstract bool IsConnected { get; }

        /// <summary>
        /// Request Parameter update from FW
        /// </summary>
        public abstract void Update();


    }
}
