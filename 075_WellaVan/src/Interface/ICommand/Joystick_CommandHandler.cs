/*
 * Keeps a locked shadow copy of a combo joystick's parameter set and pushes changes to the device
 * over its USB command interface. The constructor opens the command interface when the device has
 * one, subscribes to its receive event and sends one get-parameter request. The reply arrives
 * asynchronously in CmdDev_OnDataReceived, which replaces the shadow when the parsed set is a
 * Mavic_ComboJoystickParameter. Until that happens the shadow is null, so getters return fixed
 * defaults and setters do nothing. Setters change the shadow in place under the write lock, and
 * WriteParameter then sends a clone of the whole set as a set-parameter command.
 */
using System;
using System.Threading;

namespace WellaVan.Interface.ICommand
{
    /// <summary>
    /// Generic Command-Handler-Interface for USB-HID Devices without HOST-Commands.
    /// </summary>
    public class Joystick_CommandHandler : Mavic_CommandHandler_Base
    {
        /// <summary>
        /// Reader-Writer-Lock for Settings Shadow-Copy access
        /// </summary>
        private ReaderWriterLockSlim _RWLockObject = new ReaderWriterLockSlim();
        /// <summary>
        /// Parameter Settings RW-Lock Object
        /// </summary>
        private ReaderWriterLockSlim _joystickParameterLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Shadow-Copy of Parameter Settings Object
        /// </summary>
        private Mavic_ComboJoystickParameter _CurrentJoystickParameterObject = null;

        /// <summary>
        /// Get/Set Joystick control Parameter
        /// </summary>
        private Mavic_ComboJoystickParameter CurrentJoystickParameter
        {
            // Retries 16 ms attempts until the read lock is held. The lock covers only fetching
            // the reference, so code that changes the object takes the write lock itself, as the
            // setters below do.
            get
            {
                try
                {
                    //Ensure valid Read-Lock
                    while (!_joystickParameterLock.TryEnterReadLock(16))
                    {
                    }
                    return _CurrentJoystickParameterObject;
                }
                finally
                {
                    _joystickParameterLock.ExitReadLock();
                }
            }
            // Called from CmdDev_OnDataReceived to swap in a freshly parsed set. It replaces the
            // reference, so a clone already taken by WriteParameter keeps its own values.
            set
            {
                try
                {
                    //Ensure valid Write-Lock
                    while (!_joystickParameterLock.TryEnterWriteLock(10))
                    {
                    }
                    _CurrentJoystickParameterObject = value;
                }
                finally
                {
                    _joystickParameterLock.ExitWriteLock(); ;
                }
            }
        }

        /// <summary>
        /// Reads the state straight from the device object, not from the shadow.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                return cmdDevHandle.IsConnected;
            }
        }

        /// <summary>
        /// Falls back to Joystick before any set has been received. Otherwise the value is decoded
        /// from the high byte of the mode word: 0x20 gives Joystick, 0x21 gives Jogdial, and
        /// anything else gives Unknown.
        /// </summary>
        public override eDeviceType TargetDevice
        {
            get
            {
                if (CurrentJoystickParameter != null)
                {
                    return CurrentJoystickParameter.Target;
                }
                else
                    return eDeviceType.Joystick;
            }
        }

        /// <summary>
        /// Defaults to true before a reply exists.
        /// </summary>
        public override bool Backlight_Enabled
        {
            get
            {
                if (CurrentJoystickParameter != null)
                {
                    return CurrentJoystickParameter.LEDState;
                }
                else
                    return true;
            }
            // Nothing is written when the value is unchanged or no set has been received yet, so a
            // setter called right after construction can have no effect.
            set
            {
                if (CurrentJoystickParameter != null)
                {
                    if (value != CurrentJoystickParameter.LEDState)
                    {
                        try
                        {
                            //Ensure valid Write-Lock
                            while (!_joystickParameterLock.TryEnterWriteLock(10))
                            {
                            }
                            // Writes the field, not the property. The write lock is already held
                            // here, and the property setter would try to take it again, which
                            // ReaderWriterLockSlim refuses under its default no-recursion policy.
                            _CurrentJoystickParameterObject.LEDState = value;
                        }
                        finally
                        {
                            _joystickParameterLock.ExitWriteLock(); ;
                        }
                        // Runs after the finally block, so the write lock is free when
                        // WriteParameter reads the shadow through the property getter.
                        WriteParameter();
                    }
                }

            }
        }

        public override byte Backlight_Brightness
        {
            get
            {
                if (CurrentJoystickParameter != null)
                {
                    return CurrentJoystickParameter.LEDBrightnessLevel;
                }
                else
                    return 0;
            }
            // Follows the same pattern as Backlight_Enabled. Any byte from 0 to 255 is stored and
            // sent unchanged.
            set
            {
                if (CurrentJoystickParameter != null)
                {
                    if (value != CurrentJoystickParameter.LEDBrightnessLevel)
                    {
                        try
                        {
                            //Ensure valid Write-Lock
                            while (!_joystickParameterLock.TryEnterWriteLock(10))
                            {
                            }
                            _CurrentJoystickParameterObject.LEDBrightnessLevel = value;
                        }
                        finally
                        {
                            _joystickParameterLock.ExitWriteLock(); ;
                        }
                        WriteParameter();
                    }
                }
                    
            }
        }

        /// <summary>
        /// Maps to bit 0 of the mode word: true sets the bit and false clears it. The default is
        /// true when no set exists.
        /// </summary>
        public bool SuppressMouseOutput
        {
            get
            {
                if (CurrentJoystickParameter != null)
                {
                    return CurrentJoystickParameter.SuppressMouseOutput;
                }
                else
                    return true;
            }
            set
            {
                if (CurrentJoystickParameter != null)
                {
                    if (value != CurrentJoystickParameter.SuppressMouseOutput)
                    {
                        try
                        {
                            //Ensure valid Write-Lock
                            while (!_joystickParameterLock.TryEnterWriteLock(10))
                            {
                            }
                            _CurrentJoystickParameterObject.SuppressMouseOutput = value;
                        }
                        finally
                        {
                            _joystickParameterLock.ExitWriteLock(); ;
                        }
                        WriteParameter();
                    }
                }

            }
        }
        /// <summary>
        /// Only Joystick and Jogdial are accepted, and any other value returns without sending. For
        /// an accepted value the high byte of the mode word becomes 0x20 or 0x21 and the low byte,
        /// with the mouse bit, is kept. For example, 0x2001 becomes 0x2101 when switching to
        /// Jogdial.
        /// </summary>
        public void SetDeviceMode(eDeviceType NewDeviceMode)
        {
            if (CurrentJoystickParameter != null)
            {
                if ((NewDeviceMode == eDeviceType.Joystick) ||
                    (NewDeviceMode == eDeviceType.Jogdial))
                {
                    if (CurrentJoystickParameter.Target != NewDeviceMode)
                    {
                        //Ensure valid Write-Lock
                        try
                        {
                            while (!_joystickParameterLock.TryEnterWriteLock(10))
                            {
                            }
                            _CurrentJoystickParameterObject.SetDeviceMode(NewDeviceMode);
                        }
                        finally
                        {
                            _joystickParameterLock.ExitWriteLock(); ;
                        }
                    }
                    WriteParameter(); //always request device update.
                }

            }

        }

        /// <summary>
        /// Stays null when isInterfaceAvailable reports no command interface for the device.
        /// </summary>
        private Welvonix_USB_Device cmdDevHandle = null;

        public Joystick_CommandHandler(HIDInterfaceDetails TargetDeviceInterface) : base()
        {
            //Create Command-Control Device Object. 
            if (Welvonix_USB_Device.isInterfaceAvailable(TargetDeviceInterface, eWELVONIX_USB_Device_TargetInterface.IF_Command))
            {
                //Create Command-Control Device Object.
                cmdDevHandle = new Welvonix_USB_Device(TargetDeviceInterface, eWELVONIX_USB_Device_TargetInterface.IF_Command);
                //Add new Command-Handler
                cmdDevHandle.OnDataReceived += CmdDev_OnDataReceived;
                //Init connection 
                cmdDevHandle.Connect();
            }
            // Only sends the request. The shadow is filled later by CmdDev_OnDataReceived, so
            // properties read straight after construction can still return their defaults.
            ReadParameter();


        } //constructor


        /// <summary>
        ///  Async. Data-Callback for Response-Handling
        /// </summary>        
        /// <param name="e">Data-Argument object provided by event</param>
        private void CmdDev_OnDataReceived(object sender, DataEventArgs e)
        {
            // Parse exceptions are swallowed, so a malformed report leaves the shadow unchanged.
            try
            {
                //Check Parameter Response
                if (sender == cmdDevHandle)
                {
                    // The mapper's null result, or a parsed set of another parameter type, is
                    // ignored.
                    Mavic_DeviceParameter_Base _newParameter = Mavic_Parameter_Mapper.Parse(e.Data);
                    if (_newParameter != null)
                    {
                        if (_newParameter is Mavic_ComboJoystickParameter)
                        {
                            CurrentJoystickParameter = (Mavic_ComboJoystickParameter)_newParameter;
                        }
                    }
                } //Parameter Check

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Async. Data-Send-Callback of Parameter Request.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmdDev_OnDataSend(object sender, DataEventArgs e)
        {
         
        }

        /// <summary>
        /// destructor closes all CMD-Interfaces
        /// </summary>
        public override void Dispose()
        {
            // Disconnects first if connected, then detaches the handlers and releases the device
            // object. Any exception is swallowed.
            try
            {
                if (cmdDevHandle != null)
                {
                    if (cmdDevHandle.IsConnected)
                    {
                        cmdDevHandle.Disconnect();
                    }
                    cmdDevHandle.OnDataReceived -= CmdDev_OnDataReceived;
                    cmdDevHandle.OnDataSend -= CmdDev_OnDataSend;
                    cmdDevHandle.Dispose();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reconnects if the link has dropped, then requests a fresh set. The shadow changes only
        /// when the reply arrives.
        /// </summary>
        public override void Update()
        {
            if (!cmdDevHandle.IsConnected)
                cmdDevHandle.Connect();

            ReadParameter();

        }

        /// <summary>
        /// Sends the request once and returns. It neither waits for a reply nor retries.
        /// </summary>
        private void ReadParameter()
        {
            if (cmdDevHandle.IsConnected)
            {
                //Get Parameter command via cmdDevHandle;
                CMD_GetDeviceParameter inCommand = new CMD_GetDeviceParameter();
                //Command send does not require event-sync. no wait time!
                cmdDevHandle.Write(inCommand.GetBytes());
            }
        }
       
        private void WriteParameter()
        {

            try
            {
                if (cmdDevHandle.IsConnected)
                {
                    // Waits in 1 ms steps until the device has finished its previous transfer
                    // before building the next command.
                    while (cmdDevHandle.IsBusy)
                    {
                        Thread.Sleep(1);
                    }
                    // A clone is sent so that later in-place edits of the shadow cannot change the
                    // set while its bytes are being built.
                    Mavic_ComboJoystickParameter _newParameter = (Mavic_ComboJoystickParameter)CurrentJoystickParameter.Clone();
                    // With the 4-byte combo set, the Length field is 0x0C + 4 = 16. The frame is
                    // 12 header bytes followed by LED state, brightness and the mode word, low
                    // byte first.
                    CMD_SetDeviceParameter inCommand = new CMD_SetDeviceParameter(_newParameter);
                    cmdDevHandle.Write(inCommand.GetBytes());
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
