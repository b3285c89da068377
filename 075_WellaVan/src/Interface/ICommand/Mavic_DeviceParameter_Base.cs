using System;

namespace WellaVan.Interface.ICommand
{
    /// <summary>
    /// Abstract Mavic Parameter Base Object
    /// </summary>
    public abstract class Mavic_DeviceParameter_Base : ICloneable
    {
        /// <summary>
        /// Abstract Call to get the Device Type of control-Set
        /// </summary>
        public abstract eDeviceType Target
        {
            // Subclasses derive Target from their stored mode bits. LEDState and
            // LEDBrightnessLevel below are plain public fields that no subclass lock covers; the
            // joystick handler changes them under its own write lock.
            get;
        }
        /// <summary>
        /// Control flag is true is LED should be On.
        /// </summary>
        public bool LEDState;
        /// <summary>
        /// Abstract Call to get Byte-Representation of control-Set
        /// </summary>
        public abstract byte[] GetBytes();

        /// <summary>
        /// Abstract Call to get Byte-length of control-Set
        /// </summary>
        public abstract ushort ByteCount { get; }
        /// <summary>
        /// Define Single Brightness Intensity which is valid for 
        /// all connected systems.
        /// 
        /// 0 = Brightness lowest level: Usefull at Nighttime
        /// 255 = Brightest level: optimal readabilty during daytime
        /// 
        /// Individual setting is not intended.
        /// </summary>
        public byte LEDBrightnessLevel;

        /// <summary>
        /// Abstract Declaration for corresponding clone method.
        /// </summary>
        /// <returns></returns>
        public abstract object Clone();

        /// <summary>
        /// Abstract Declaration for corresponding isEqual method.
        /// </summary>
        /// <returns>true - if control-Set is equal to paramter.</returns>
        public abstract bool isEqual(Mavic_DeviceParameter_Base other);

    }
}
