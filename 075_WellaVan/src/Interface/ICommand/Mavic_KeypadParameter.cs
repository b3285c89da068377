/*
 * Holds the parameter set for a keypad device and converts it to a 4- or 5-byte frame. Most
 * settings are bit fields in one 16-bit device-mode word: the top nibble 0xD marks the SSD1311
 * controller and a keypad target, bits 0x0100 and 0x0200 enable and invert the display, the 0xF0
 * nibble picks ROM A, B or C, and the low nibble holds a row or command code (0x1 row, 0xC set
 * contrast, 0xF clear). Each property reads or writes its field under one reader-writer lock.
 * GetBytes writes the word after the LED bytes and adds the contrast byte only while the
 * set-contrast code is present, and isEqual compares those frames.
 */
using System.Threading;

namespace WellaVan.Interface.ICommand
{

    //Keypad specific Parameter
    public class Mavic_KeypadParameter : Mavic_DeviceParameter_Base
    {
        /// <summary>
        /// Set only by the constructor, from the top nibble of the device mode.
        /// </summary>
        private eDeviceType _targetMode = eDeviceType.Unknown;
        /// <summary>
        /// Guards the mode word, the contrast byte and the target, so property reads never see a
        /// half-written update.
        /// </summary>
        private ReaderWriterLockSlim _parameterLock = new ReaderWriterLockSlim();
        public override eDeviceType Target { get { _parameterLock.EnterReadLock(); try { return _targetMode; } finally { _parameterLock.ExitReadLock(); } } }
        #region Keypad specific Parameters

        /// <summary>
        /// Starts at 0, which decodes as ROM Unknown, row 0 and display disabled until a
        /// constructor overwrites it.
        /// </summary>
        private ushort _targetDeviceModeBlob = 0;

        /// <summary>
        /// Decodes the 0xF0 nibble, e.g. 0xD1B1 gives ROM_B. The setter keeps the high byte and
        /// rewrites bits 4 to 7, which also zeroes the low nibble, so a pending row or command code
        /// is dropped; an Unknown value leaves the word untouched.
        /// </summary>
        public eDisplayRom ROM
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    if ((_targetDeviceModeBlob & 0xF0) == 0x0A0) return eDisplayRom.ROM_A;
                    if ((_targetDeviceModeBlob & 0xF0) == 0x0B0) return eDisplayRom.ROM_B;
                    if ((_targetDeviceModeBlob & 0xF0) == 0x0C0) return eDisplayRom.ROM_C;
                    return eDisplayRom.Unknown;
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
                    if (value == eDisplayRom.ROM_A) _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0xFF00) | 0x0A0);
                    else if (value == eDisplayRom.ROM_B) _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0xFF00) | 0x0B0);
                    else if (value == eDisplayRom.ROM_C) _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0xFF00) | 0x0C0);
                }
                finally
                {
                    _parameterLock.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Only low nibble 0x1 reads as row 1; 0x0, 0xC and 0xF all read as row 0. Setting any
        /// value other than 1 clears the whole low nibble, so it also cancels a clear or
        /// set-contrast command.
        /// </summary>
        public int DisplayRow
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    if ((_targetDeviceModeBlob & 0x0F) == 0x01) return 1;
                    return 0;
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
                    if (value == 1)
                    {
                        _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0xFFF0) | 0x0001);
                    }
                    else
                    {
                        _targetDeviceModeBlob &= 0xFFF0;
                    }
                }
                finally
                {
                    _parameterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only; the controller comes from the device mode passed to the constructor.
        /// </summary>
        public eDisplayControler DisplayType
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    if ((_targetDeviceModeBlob & 0xF000) == 0xD000) return eDisplayControler.SSD1311;
                    //If future Display Types are added they can be added here
                    return eDisplayControler.Unknown;
                }
                finally
                {
                    _parameterLock.ExitReadLock();
                }
            }


        }

        /// <summary>
        /// Reads true only when the top nibble is 0xD and bit 0x0100 is set, so a word without the
        /// SSD1311 marker never reads as enabled. The setter's mask 0xFEF0 changes bit 0x0100 and
        /// also zeroes the low nibble, e.g. 0xD0A1 set true becomes 0xD1A0.
        /// </summary>
        public bool DisplayEnabled
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    if ((_targetDeviceModeBlob & 0xF100) == 0xD100)
                        return true;

                    return false;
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
                    if (value)//Write Commands
                    {
                        _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0xFEF0) | 0x0100);
                    }
                    else
                    {
                        _targetDeviceModeBlob &= 0xFEF0;
                    }
                }
                finally
                {
                    _parameterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same scheme as DisplayEnabled with bit 0x0200 and mask 0xFDF0; the low nibble is cleared
        /// here too, e.g. 0xD1A1 set true becomes 0xD3A0.
        /// </summary>
        public bool DisplayInverted
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    if ((_targetDeviceModeBlob & 0xF200) == 0xD200)
                        return true;

                    return false;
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
                    if (value)//Write Commands
                    {
                        _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0xFDF0) | 0x0200);
                    }
                    else
                    {
                        _targetDeviceModeBlob &= 0xFDF0;
                    }
                }
                finally
                {
                    _parameterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Kept apart from the mode word; it reaches the frame only as the fifth byte while the
        /// set-contrast code is present.
        /// </summary>
        private byte _DisplayContrast = 0x00;
        public byte DisplayContrast
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    return _DisplayContrast;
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
                    _DisplayContrast = value;
                }
                finally
                {
                    _parameterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Clear is low-nibble code 0xF, sharing that nibble with the row and contrast codes, so
        /// only one of them can be active; setting false clears the nibble whatever code it held.
        /// </summary>
        public bool DisplayClear
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    if ((_targetDeviceModeBlob & 0x0F) == 0x0F)
                        return true;
                    return false;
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
                    if(value) _targetDeviceModeBlob = (ushort)((_targetDeviceModeBlob & 0xFFF0) | 0x000F);
                    else _targetDeviceModeBlob &= 0xFFF0;
                }
                finally
                {
                    _parameterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The setter always zeroes the low nibble first, so false removes any row or clear code as
        /// well, and true replaces it with 0xC.
        /// </summary>
        public bool SetContrast
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    if ((_targetDeviceModeBlob & 0x0F) == 0x0C) return true;
                    return false;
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
                    _targetDeviceModeBlob &= 0xFFF0;
                    if(value)_targetDeviceModeBlob |= 0x000C;
                }
                finally
                {
                    _parameterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Matches the length GetBytes produces: 5 when the set-contrast code is present, otherwise
        /// 4.
        /// </summary>
        public override ushort ByteCount
        {
            get
            {
                _parameterLock.EnterReadLock();
                try
                {
                    if ((_targetDeviceModeBlob & 0xF) == 0x0C)
                    {
                        return 0x05;
                    }
                    return 0x04;
                }
                finally
                {
                    _parameterLock.ExitReadLock();
                }
            }
        }


        #endregion

        #region CTOR
        /// <summary>
        /// Any nonzero LEDStatus counts as on. Target becomes Keypad only when the device mode's
        /// top nibble is 0xD, e.g. 0xD1A0, and Unknown for e.g. 0x01A0.
        /// </summary>
        public Mavic_KeypadParameter(byte LEDStatus, byte LEDBrightnessLevel, ushort DeviceMode)
        {
            if (LEDStatus == 0x00)
            {
                this.LEDState = false;
            }
            else this.LEDState = true;

            this.LEDBrightnessLevel = LEDBrightnessLevel;
            _targetDeviceModeBlob = DeviceMode;

            if ((_targetDeviceModeBlob & 0xF000) != 0xD000)
            {
                this._targetMode = eDeviceType.Unknown;
            }
            else this._targetMode = eDeviceType.Keypad;
        }

        /// <summary>
        /// The contrast argument is stored only when the mode carries the set-contrast code 0xC,
        /// and that code is then removed, so the new instance reports SetContrast false and a
        /// ByteCount of 4 until the code is set again.
        /// </summary>
        public Mavic_KeypadParameter(byte LEDStatus, byte LEDBrightnessLevel, ushort DeviceMode, byte DisplayContrast) : this(LEDStatus, LEDBrightnessLevel, DeviceMode)
        {
            if ((_targetDeviceModeBlob & 0x0F) == 0x0C)
            {
                _DisplayContrast = DisplayContrast;
                _targetDeviceModeBlob &= 0xFFF0;
            }
        }
        #endregion
        #region Member
        /// <summary>
        /// Frame order is LED flag (0 or 1), brightness, low byte of the mode word, high byte, then
        /// contrast if the low nibble is 0xC. Example: LED on, brightness 0x40, mode 0xD1AC,
        /// contrast 0x20 gives 01 40 AC D1 20.
        /// </summary>
        public override byte[] GetBytes()
        {
            byte led = 0x00;
            if (LEDState == true)
            {
                led = 0x01;
            }
            if ((_targetDeviceModeBlob & 0x0F) == 0x0C)
            {

                byte[] _responseData = new byte[] {
                led,
                LEDBrightnessLevel,
                (byte)(_targetDeviceModeBlob & 0xFF),
                (byte)((_targetDeviceModeBlob >> 8) & 0xFF),
                DisplayContrast
                };
                return _responseData;
            }
            else
            {

                byte[] _responseData = new byte[] {
                led,
                LEDBrightnessLevel,
                (byte)(_targetDeviceModeBlob & 0xFF),
                (byte)((_targetDeviceModeBlob >> 8) & 0xFF)
                };
                return _responseData;
            }

        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone shares this instance's
        /// ReaderWriterLockSlim object while holding its own copy of the mode word and contrast.
        /// </summary>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Equality is by serialized frame, so a stored contrast that is not being sent has no
        /// effect on the result, and other is judged through its own GetBytes.
        /// </summary>
        public override bool isEqual(Mavic_DeviceParameter_Base other)
        {
            byte[] otherBytes = other.GetBytes();
            byte[] thisBytes = GetBytes();

            if (otherBytes.Length != thisBytes.Length) return false;

            for (int i = 0; i < otherBytes.Length; ++i)
            {
                if (otherBytes[i] != thisBytes[i]) return false;
            }
            return true;
        }
        #endregion

    }
}
