using System;
using System.Threading;

namespace WellaVan.Interface.ICommand
{
    /// <summary>
    /// Parameter-Control-Object for Combo-Joysticks
    /// (See Mavic interface Specification V1.01)
    /// </summary>
    public class Mavic_ComboJoystickParameter : Mavic_DeviceParameter_Base
    {
        /// <summary>
        /// GET Abstract Declaration for device type.
        /// </summary>
        public override eDeviceType Target
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    // Only the high byte decides the mode: 0x20 is Joystick, 0x21 Jogdial,
                    // anything else Unknown. E.g. 0x2001 gives Joystick, with bit 0 ignored here.
                    if ((_targetDeviceModeBlob & 0xFF00) == 0x2000)
                    {
                        return eDeviceType.Joystick;
                    }
                    else if ((_targetDeviceModeBlob & 0xFF00) == 0x2100)
                    {
                        return eDeviceType.Jogdial;
                    }
                    else
                        return eDeviceType.Unknown;
                }
                finally
                {
                    _parameterLock.ExitReadLock();
                }
            }
           
        }

        /// <summary>
        /// Suppress Mouse-Output of device. Otherwise 
        /// the PC-HOST receives KEY and MOUSE_XY Report.
        /// </summary>
        public bool SuppressMouseOutput
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    // Bit 0 set means mouse output is suppressed; e.g. 0x2001 reads true and
                    // 0x2000 false.
                    if((_targetDeviceModeBlob & 0x0001) == 0)
                        return false;
                    return true;
                }
                finally
                {
                    _parameterLock.ExitReadLock();
                }

            }

            set
            {
                _parameterLock.EnterWriteLock();
                try
                {
                    if (value == true)
                    {
                        _targetDeviceModeBlob |= 0x0001;
                    }
                    else
                    {
                        // Clears only bit 0, keeping the mode byte and the other low bits.
                        _targetDeviceModeBlob &= 0xFFFE;
                    }
                }
                finally
                {
                    _parameterLock.ExitWriteLock();
                }
            }
        }

        public void SetDeviceMode(eDeviceType NewDeviceMode)
        {
            _parameterLock.EnterWriteLock();
            try
            {
                if (NewDeviceMode == eDeviceType.Joystick)
                {
                    // Keeps the low byte and replaces the high byte, e.g. 0x2101 becomes 0x2001.
                    // Any other mode leaves the value unchanged.
                    _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0x00FF) | 0x2000);
                }
                else if(NewDeviceMode == eDeviceType.Jogdial)
                {
                    _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0x00FF) | 0x2100);
                }
            }
            finally
            {
                _parameterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// GET Abstract Declaration for device Byte-length.
        /// </summary>
        public override ushort ByteCount
        {
            get
            {
                // Must match the length of GetBytes, since CMD_SetDeviceParameter puts it in the
                // frame's Length field.
                return 4; //4 Byte
            }
        }

        /// <summary>
        /// Sync-Object for read/ write operations on FW Parameter.
        /// </summary>
        private ReaderWriterLockSlim _parameterLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Store "Target_Device_Mode" Bits
        /// [15:13] REV
        /// [12:8] Target_Device
        ///         - 0000 (none),
        ///         - 0001 (Mouse),
        ///         - 0100 (KB),
        ///         - 0101 (Gamepad),
        ///         - 0101 (Gamepad),
        ///         - 1000 (Rugged Keypad),
        ///         - 1001 (Rugged Joystick),
        ///         - 1010 (Rugged Jogdial)
        /// [7:34] REV
        /// [3:2] Transfer Mode
        ///          - 00: NONE,
        ///          - 01: Device to Host (FW-Update)
        ///          - 10 : Host to Device (FW-Update)       
        /// [1]     SYNC         
        /// [0]	USB Mouse Mirror On/Off
        /// </summary>
        private UInt16 _targetDeviceModeBlob = 0x0000;

        /// <summary>
        /// Parameter constructor
        /// </summary>
        /// <param name="LEDStatus">0=off. >0  on</param>
        /// <param name="LEDBrightnessLevel">0=darkest, 255=Brightest</param>
        /// <param name="DeviceMode">2 Byte Device Settings</param>
        public Mavic_ComboJoystickParameter(Byte LEDStatus, Byte LEDBrightnessLevel, UInt16 DeviceMode) : base()
        {
            // Any non-zero status counts as on; GetBytes sends it back as 0x01.
            if (LEDStatus == 0)
            {
                LEDState = false;
            }
            else
                LEDState = true;

            this.LEDBrightnessLevel = LEDBrightnessLevel;
            _targetDeviceModeBlob = DeviceMode;
        } //Constructor

        /// <summary>
        ///  Get Byte Representation of Paramater
        /// </summary>
        /// <returns>Byte representation</returns>
        public override byte[] GetBytes()
        {
            byte _TargetLEDStatus = 0;
            if (LEDState == true)
            {
                _TargetLEDStatus = 0x01; //LED state High
            }

            // Wire order is LED, brightness, mode low byte, mode high byte. E.g. LED on,
            // brightness 128 and mode 0x2001 give 01 80 01 20.
            Byte[] _byteParameter = new Byte[]
            {
                _TargetLEDStatus,
                LEDBrightnessLevel,
                (Byte)((_targetDeviceModeBlob >> 0) & 0xFF),
                (Byte)((_targetDeviceModeBlob >> 8) & 0xFF)
            };
            return _byteParameter;
        } //GetBytes


        /// <summary>
        /// Clone this Parameter object
        /// </summary>
        /// <returns>Copy of current object</returns>
        public override object Clone()
        {

            // MemberwiseClone copies the fields, so the clone's mode bits change independently,
            // but it shares the original's _parameterLock instance.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Compare other to This objcet. 
        /// </summary>
        /// <param name="other">Parameter-Object to compare</param>
        /// <returns>true - if parameter are equal</returns>
        public override bool isEqual(Mavic_DeviceParameter_Base other)
        {
            //Compare all control Bytes
            byte[] _otherParameterBytes = other.GetBytes();
            // Equality means byte-equal GetBytes output; other must not be null, and any subclass
            // with the same bytes compares equal.
            byte[] _thisParameterBytes = this.GetBytes();

            if (_otherParameterBytes.Length != _thisParameterBytes.Length)
            {
                return false;
            }
            for (int i = 0; i < _otherParameterBytes.Length; i++)
            {
                if (_otherParameterBytes[i] != _thisParameterBytes[i])
                {
                    return false;
                }
            }
            return true;

        }

    }
}
