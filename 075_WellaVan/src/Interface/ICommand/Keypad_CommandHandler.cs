/*
 * Drives a keypad with a character display. It keeps a locked shadow copy of the keypad's
 * parameter set, changes it by sending whole sets to the device, and writes display text as a
 * payload appended to a set-parameter command. The constructor opens the command interface, and
 * ReadParameter then blocks, resending a get-parameter request, until CmdDev_OnDataReceived parses
 * a Mavic_KeypadParameter, stores it and signals usbRXEvent. Every write uses the same handshake:
 * wait for the isBusy flag, mark busy, send, wait for the device to finish the transfer, and
 * resend while no parameter reply signals the event within 10 ms. Setters never edit the shadow in
 * place; they clone it, change the clone and pass the clone to WriteParameter.
 */
using WellaVan.Data;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace WellaVan.Interface.ICommand
{
    /// <summary>
    /// Generic Command-Handler-Interface for USB-HID Devices without HOST-Commands.
    /// </summary>
    public class Keypad_CommandHandler : Mavic_CommandHandler_Base
    {
        /// <summary>
        /// Define Maximum amount of Chars per Row on Display Screen
        /// </summary>
        private const int MaxChars_per_Row = 20;
        /// <summary>
        /// Define Maximum USB-Response wait cycle time.
        /// </summary>
        private const int MAX_USB_WAIT_CYCLE_MS = 10;

        /// <summary>
        /// Command-Handle Lock Object
        /// </summary>
        private readonly object _cmdDevHandleLock = new object();
        /// <summary>
        /// Command-Control Interface
        /// </summary>
        private Welvonix_USB_Device cmdDevHandle = null;
        /// <summary>
        /// Standard Class Disposed Variable
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Static AutoReset-Event object for async Paramater response.
        /// </summary>
        private static AutoResetEvent usbRXEvent = new AutoResetEvent(false);
        /// <summary>
        /// Shadow-Copy of Device Parameter Settings
        /// </summary>
        private Mavic_KeypadParameter _CurrentKeypadParameterObject = null;
        /// <summary>
        /// Reader-Writer-Lock for busy-state access
        /// </summary>
        private ReaderWriterLockSlim _RWLockObject = new ReaderWriterLockSlim();
        /// <summary>
        /// isBusy Variable-Copy for asyn. Ready-to-Use of USB-Communication
        /// </summary>
        private bool _isHandlerBusy = false;
        /// <summary>
        /// Parameter Settings RW-Lock Object
        /// </summary>
        private ReaderWriterLockSlim _keypadParameterLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Get/Set Keypad control Parameter
        /// </summary>
        private Mavic_KeypadParameter CurrentKeypadParameter
        {
            // Retries 16 ms attempts until the read lock is held, and releases the lock before the
            // caller uses the returned reference.
            get
            {
                try
                {
                    //Ensure valid Read-Lock
                    while (!_keypadParameterLock.TryEnterReadLock(16))
                    {
                    }
                    return _CurrentKeypadParameterObject;
                }
                finally
                {
                    _keypadParameterLock.ExitReadLock();
                }
            }
            // Written both by the receive callback, with the device's reply, and by the set-only
            // WriteParameter, with the set just sent. The later of the two writes is the one that
            // stays.
            set
            {
                try
                {                    
                    //Ensure valid Write-Lock
                    while (!_keypadParameterLock.TryEnterWriteLock(MAX_USB_WAIT_CYCLE_MS))
                    {
                    }
                    _CurrentKeypadParameterObject = value;
                }
                finally
                {
                    _keypadParameterLock.ExitWriteLock(); ;
                }
            }
        }

        /// <summary>
        /// HOST-Command / SetParameter / USB-TX busy Variable
        /// </summary>
        private Boolean isBusy
        {
            // Guards the flag that serialises the WriteParameter overloads and the waits at the
            // start of the Display_Write overloads. It has its own lock, separate from the
            // parameter lock.
            get
            {
                try
                {
                    //Ensure valid Read-Lock
                    while (!_RWLockObject.TryEnterReadLock(16))
                    {
                        // Sleeps 1 ms between attempts, so a held write lock is not polled in a
                        // tight loop.
                        Thread.Sleep(1);
                    }
                    return _isHandlerBusy;
                }
                finally
                {
                    _RWLockObject.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    //Ensure valid Write-Lock
                    while (!_RWLockObject.TryEnterWriteLock(MAX_USB_WAIT_CYCLE_MS))
                    {
                        Thread.Sleep(1);
                    }
                    _isHandlerBusy = value;
                }
                finally
                {
                    _RWLockObject.ExitWriteLock(); ;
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
        /// Falls back to Joystick when no set has been received.
        /// </summary>
        public override eDeviceType TargetDevice
        {
            get
            {
                if (CurrentKeypadParameter != null)
                {
                    return CurrentKeypadParameter.Target;
                }
                else
                    return eDeviceType.Joystick;
            }
        }

        public override bool Backlight_Enabled
        {
            get
            {
                if (CurrentKeypadParameter != null)
                {
                    return CurrentKeypadParameter.LEDState;
                }
                else
                    return true;
            }
            // Sends a new set only when the value differs from the shadow's value.
            set
            {
                if (CurrentKeypadParameter != null)
                {
                    if (value != CurrentKeypadParameter.LEDState)
                    {
                        Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                        _newControlSet.LEDState = value;
                        WriteParameter(_newControlSet);
                    }
                }

            }
        }

        public override byte Backlight_Brightness
        {
            get
            {
                if (CurrentKeypadParameter != null)
                {
                    return CurrentKeypadParameter.LEDBrightnessLevel;
                }
                else
                    return 0;
            }
            // Unlike Backlight_Enabled, this sends a new set even when the brightness is
            // unchanged.
            set
            {
                if (CurrentKeypadParameter != null)                
                {
                    Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                    _newControlSet.LEDBrightnessLevel = value;
                    WriteParameter(_newControlSet);
                }

            }
        }

        /// <summary>
        /// ROM_A is reported before a reply exists. The stored ROM also selects the character map
        /// that the Display_Write overloads use to turn text into display bytes.
        /// </summary>
        public eDisplayRom ROM
        {
            get
            {
                if (CurrentKeypadParameter != null)
                {
                    return CurrentKeypadParameter.ROM;
                }
                else
                    return eDisplayRom.ROM_A;
            }
            set
            {
                if (CurrentKeypadParameter != null)
                {
                    Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                    _newControlSet.ROM = value;
                    WriteParameter(_newControlSet);
                }
            }
        }

        public int DisplayRow
        {
            get
            {
                if (CurrentKeypadParameter != null)
                {
                    return CurrentKeypadParameter.DisplayRow;
                }
                else
                    return 0;
            }
            // The value is sent as given. The Display_Write overloads choose the row themselves on
            // their own clones, so this value does not steer text writes.
            set
            {
                if (CurrentKeypadParameter != null)
                {
                    Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                    _newControlSet.DisplayRow = value;
                    WriteParameter(_newControlSet);
                }
            }
        }

        /// <summary>
        /// Defaults to true before a reply exists. The setter always sends a full set.
        /// </summary>
        public bool Display_Enabled
        {
            get
            {
                if (CurrentKeypadParameter != null)
                {
                    return CurrentKeypadParameter.DisplayEnabled;
                }
                else
                    return true;
            }
            set
            {
                if (CurrentKeypadParameter != null)
                {
                    Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                    _newControlSet.DisplayEnabled = value;
                    WriteParameter(_newControlSet);
                }
            }
        }

        /// <summary>
        /// Like Display_Enabled, this defaults to true and sends on every set, changed or not.
        /// </summary>
        public bool Display_Inverted
        {
            get
            {
                if (CurrentKeypadParameter != null)
                {
                    return CurrentKeypadParameter.DisplayInverted;
                }
                else
                    return true;
            }
            set
            {
                if (CurrentKeypadParameter != null)
                {
                    Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                    _newControlSet.DisplayInverted = value;
                    WriteParameter(_newControlSet);
                }
            }
        }

        public byte Display_Contrast
        {
            get
            {
                if (CurrentKeypadParameter != null)
                {
                    return CurrentKeypadParameter.DisplayContrast;
                }
                else
                    return 0;
            }
            // Builds the clone from the current shadow, so other settings go out with the values
            // the shadow holds at this moment.
            set
            {
                if (CurrentKeypadParameter != null)
                {
                    Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                    _newControlSet.DisplayContrast = value;
                    // SetContrast goes out in the same frame as the new contrast value; it is
                    // cleared in the shadow once that frame has gone out.
                    _newControlSet.SetContrast = true;
                    WriteParameter(_newControlSet);
                }
            }
        }

        /// <summary>
        /// Writes text to one row. RowNumber 1 selects row 1, and every other value, such as 0 or
        /// 5, selects row 0. The string is mapped to display bytes with the ROM's character set and
        /// at most 20 bytes are sent. A string that maps to no bytes sends nothing.
        /// </summary>
        public void Display_Write(string Row_String, int RowNumber)
        {
            // Waits for any running write before cloning, so the clone starts from the shadow that
            // write left behind.
            while(isBusy)
            {
                Thread.Sleep(1);
            }
            if (CurrentKeypadParameter != null)
            {
                Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                //set target Row.
                if (RowNumber == 1)
                {
                    _newControlSet.DisplayRow = 1;
                }
                else
                {
                    _newControlSet.DisplayRow = 0;
                }

                // ROM_C and ROM_B pick their own maps, and every other ROM value uses RomA.
                DisplayCharset displayCharmap = null;
                //select Byte-Mapping
                if (_newControlSet.ROM == eDisplayRom.ROM_C)
                {
                    displayCharmap = RomC.Instance;
                }
                else if (_newControlSet.ROM == eDisplayRom.ROM_B)
                {
                    displayCharmap = RomB.Instance;
                }
                else
                {
                    displayCharmap = RomA.Instance; //Default = Standard ROM
                }

                //Get Byte-Array
                List<byte> _rowTextPayload = displayCharmap.MapString(Row_String);
                // For example, a 25-character string that maps to 25 bytes is cut to its first 20
                // bytes, while an 8-byte result is sent as it is, without padding.
                if (_rowTextPayload.Count > 0)
                {
                    if (_rowTextPayload.Count > MaxChars_per_Row)
                    {
                        WriteParameter(_newControlSet, _rowTextPayload.GetRange(0, MaxChars_per_Row));
                    }
                    else
                    {
                        WriteParameter(_newControlSet, _rowTextPayload);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one 40-character string, with row 0 in characters 0–19 and row 1 in characters
        /// 20–39, each cut or space-padded to 20. For example, "OK" and a 25-character line give
        /// "OK" plus 18 spaces, followed by the first 20 characters of the second line.
        /// </summary>
        public void Display_Write(string Row0_String, string Row1_String)
        {
            while (isBusy)
            {
                Thread.Sleep(1);
            }
            if (CurrentKeypadParameter != null)
            {
                //Note. Keypad Display is a single Display with 40 Chars.
                //Concat two rows to one String
                StringBuilder _concatString = new StringBuilder();
                
                //ensure max chars
                if (Row0_String.Length > MaxChars_per_Row)
                    _concatString.Append(Row0_String.Substring(0, MaxChars_per_Row));
                else _concatString.Append(Row0_String);
                //add pending spaces
                if (_concatString.Length < MaxChars_per_Row)
                {
                    // Pads row 0 with spaces so the second row always starts at character 20.
                    do
                    {
                        _concatString.Append(" ");
                    }while (_concatString.Length < MaxChars_per_Row);
                }
                else if (_concatString.Length > MaxChars_per_Row)
                {
                    _concatString.Remove(MaxChars_per_Row, _concatString.Length - MaxChars_per_Row);
                }

                //Add Seccond row String
                if (Row1_String.Length > MaxChars_per_Row)
                    _concatString.Append(Row1_String.Substring(0, MaxChars_per_Row));
                else _concatString.Append(Row1_String);
                //ensure max 40 chars.
                if (_concatString.Length < 40)
                {
                    // Pads to 40 characters so the text covers every position of both rows.
                    do
                    {
                        _concatString.Append(" ");
                    } while (_concatString.Length < 40);
                }
                else if (_concatString.Length > 40)
                {
                    _concatString.Remove(40, _concatString.Length - 40);
                }

                // The single-string overload waits on isBusy again and maps all 40 characters with
                // the current ROM, starting at row 0.
                Display_Write(_concatString.ToString());

            }
        }

        /// <summary>
        /// Writes from the start of row 0 and sends at most 40 mapped bytes, keeping the first 40
        /// of a longer result. CMD_SetDeviceParameter keeps a payload only while the 12 header
        /// bytes, the set and the payload total less than 64. Otherwise it keeps 63 - 12 - set size
        /// bytes, so the 40 bytes can be shortened further there.
        /// </summary>
        public void Display_Write(string DisplayString)
        {
            while (isBusy)
            {
                Thread.Sleep(1);
            }
            if (CurrentKeypadParameter != null)
            {
                Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                //set target Row.
                _newControlSet.DisplayRow = 0;

                DisplayCharset displayCharmap = null;
                //select Byte-Mapping
                if (_newControlSet.ROM == eDisplayRom.ROM_C)
                {
                    displayCharmap = RomC.Instance;
                }
                else if (_newControlSet.ROM == eDisplayRom.ROM_B)
                {
                    displayCharmap = RomB.Instance;
                }
                else
                {
                    displayCharmap = RomA.Instance; //Default = Standard ROM
                }

                //Get Byte-Array
                List<byte> _stringPayload = displayCharmap.MapString(DisplayString);
                if (_stringPayload.Count > 0)
                {
                    if (_stringPayload.Count > 40)
                    {
                        WriteParameter(_newControlSet, _stringPayload.GetRange(0, 40));
                    }
                    else
                    {
                        WriteParameter(_newControlSet, _stringPayload);
                    }
                }
            }
        }

        /// <summary>
        /// DisplayClear is a one-shot flag. WriteParameter clears it in the stored shadow after
        /// sending, so later writes do not repeat the clear.
        /// </summary>
        public void Display_Clear()
        {
            if (CurrentKeypadParameter != null)
            {
                Mavic_KeypadParameter _newControlSet = (Mavic_KeypadParameter)CurrentKeypadParameter.Clone();
                _newControlSet.DisplayClear = true;
                WriteParameter(_newControlSet);
            }
        }

        /// <summary>
        /// Unlike the joystick handler, the constructor blocks in ReadParameter until the keypad
        /// answers whenever the command interface is connected. It also subscribes the send
        /// callback.
        /// </summary>
        public Keypad_CommandHandler(HIDInterfaceDetails TargetDeviceInterface) : base()
        {
            //Create Command-Control Device Object. 
            if (Welvonix_USB_Device.isInterfaceAvailable(TargetDeviceInterface, eWELVONIX_USB_Device_TargetInterface.IF_Command))
            {
                //Create Command-Control Device Object.
                cmdDevHandle = new Welvonix_USB_Device(TargetDeviceInterface, eWELVONIX_USB_Device_TargetInterface.IF_Command);
                //Add new Command-Handler
                cmdDevHandle.OnDataReceived += CmdDev_OnDataReceived;
                cmdDevHandle.OnDataSend += CmdDev_OnDataSend;
                //Init connection 
                cmdDevHandle.Connect();
            }
            //get actual parameter set
            ReadParameter();


        } //constructor

        /// <summary>
        /// Read Parameter from Cmd-Handle. Issue Parameter-Request to STM32 via combo-cmd
        /// </summary>        
        private void ReadParameter()
        {
            // Does nothing when not connected. The shadow then stays null, so getters return
            // defaults and setters do nothing.
            if (cmdDevHandle.IsConnected)
            {
                //Get Parameter command via cmdDevHandle;
                CMD_GetDeviceParameter inCommand = new CMD_GetDeviceParameter();

                // Each pass sends one request, waits for the transfer to finish, then waits up to
                // 10 ms for the receive callback to signal. A missing reply triggers another
                // request, so the loop ends only after a keypad set has been parsed.
                do
                {
                    cmdDevHandle.Write(inCommand.GetBytes());
                    //Wait till send is termnated. cmdDevHAndlw has 1ms transfer in backround, check it and wait till ready.
                    while (cmdDevHandle.IsBusy)
                    {
                        Thread.Sleep(1);
                    }
                }
                while (!usbRXEvent.WaitOne(MAX_USB_WAIT_CYCLE_MS));

            }
        }

        /// <summary>
        /// Issue a new Parameter-Set to STM32-Controller.
        /// </summary>
        /// <param name="FrameParameter">New STM-Parameter Set</param>
        private void WriteParameter(Mavic_KeypadParameter FrameParameter)
        {
            try
            {
                // Waits until no other write is running, then marks busy for the whole
                // send-and-confirm cycle so that commands from different callers are not
                // interleaved.
                while(isBusy)
                {
                    Thread.Sleep(1);
                }

                isBusy = true;

                if (cmdDevHandle.IsConnected)
                {
                    //Wait till send is termnated.
                    while (cmdDevHandle.IsBusy)
                    {
                        Thread.Sleep(1);
                    }
                    // The command is rebuilt from the same FrameParameter on each retry. Any
                    // parsed keypad reply ends the loop; its content is not compared with the set
                    // that was sent.
                    do
                    {
                        //Get Parameter command via cmdDevHandle;
                        CMD_SetDeviceParameter inCommand = new CMD_SetDeviceParameter(FrameParameter);
                        cmdDevHandle.Write(inCommand.GetBytes());

                        //Wait till send is termnated.
                        while (cmdDevHandle.IsBusy)
                        {
                            Thread.Sleep(1);
                        }
                    }
                    while (!usbRXEvent.WaitOne(MAX_USB_WAIT_CYCLE_MS));
                }
                // The sent set, not the device's reply, becomes the shadow; this also happens when
                // the device is not connected and nothing was sent.
                // Both share the mode bits with DisplayRow, so each is cleared only when set.
                if (FrameParameter.DisplayClear) FrameParameter.DisplayClear = false;
                if (FrameParameter.SetContrast) FrameParameter.SetContrast = false;
                CurrentKeypadParameter = FrameParameter; //Update to Shadow-Copy
                // The flag is cleared only after the shadow holds the new set, so a waiting
                // Display_Write clones the updated values.
                isBusy = false;
            }
            catch (Exception ex)
            {
                // A failure still clears the busy flag so later writes are not held up forever.
                // The shadow keeps whatever it held before.
                isBusy = false;
            }
        }

        /// <summary>
        /// Sends a set with display bytes appended after it. A null or empty payload returns before
        /// the busy flag is taken. Unlike the set-only overload, this does not replace the shadow
        /// with FrameParameter, so the shadow changes only through the device's reply in
        /// CmdDev_OnDataReceived.
        /// </summary>
        private void WriteParameter(Mavic_KeypadParameter FrameParameter, List<byte> DisplayStringPayload)
        {
            try
            {
                if (DisplayStringPayload == null)
                    return;
                if (DisplayStringPayload.Count < 1)
                    return;

                while (isBusy)
                {
                    Thread.Sleep(1);
                }

                isBusy = true;

                if (cmdDevHandle.IsConnected)
                {
                    //Wait till send is termnated.
                    while (cmdDevHandle.IsBusy)
                    {
                        Thread.Sleep(1);
                    }
                    do
                    {
                        //Get Parameter command via cmdDevHandle;
                        CMD_SetDeviceParameter inCommand = new CMD_SetDeviceParameter(FrameParameter, DisplayStringPayload);
                        // The payload is passed to the command constructor again on every retry,
                        // so each resend carries the same text.
                        cmdDevHandle.Write(inCommand.GetBytes());

                        //Wait till send is termnated.
                        while (cmdDevHandle.IsBusy)
                        {
                            Thread.Sleep(1);
                        }
                    }
                    while (!usbRXEvent.WaitOne(MAX_USB_WAIT_CYCLE_MS));
                }
                isBusy = false;
            }
            catch (Exception ex)
            {
                // Clears the busy flag on failure so later writes are not blocked.
                isBusy = false;
            }
        }

        /// <summary>
        ///  Async. Data-Callback for Response-Handling
        /// </summary>        
        /// <param name="e">Data-Argument object provided by event</param>
        private void CmdDev_OnDataReceived(object sender, DataEventArgs e)
        {
            // Only replies from this handler's own device that parse into a keypad set update the
            // shadow and release a waiting ReadParameter or WriteParameter loop. Anything else,
            // including parse exceptions, is ignored.
            try
            {
                //Check Parameter Response
                if (sender == cmdDevHandle)
                {
                    Mavic_DeviceParameter_Base _newParameter = Mavic_Parameter_Mapper.Parse(e.Data);
                    if (_newParameter != null)
                    {
                        if (_newParameter is Mavic_KeypadParameter)
                        {
                            CurrentKeypadParameter = (Mavic_KeypadParameter)_newParameter; //Update to Shadow-Copy
                            // Signals only after the shadow is updated, so the waiting loop sees
                            // the reply's values.
                            usbRXEvent.Set();//Inform Reader-Thread                           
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
            //Do Nothing
        }

        /// <summary>
        /// Public dispose Method use standard implementation
        /// </summary>
        public override void Dispose()
        {
            // Runs the shared disposal path with disposing set to true, then suppresses
            // finalization as in the standard dispose pattern.
            Dispose(true);
            GC.SuppressFinalize(this); 
        }

        /// <summary>
        /// Custom Disposer closes all CMD-Interfaces
        /// </summary>
        /// <param name="disposing">Managed/Native RSC</param>
        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes every call after the first one do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                        try
                        {
                            if (cmdDevHandle != null)
                            {
                                if (cmdDevHandle.IsConnected)
                                {
                                    cmdDevHandle.Disconnect();
                                }
                                // Detaches the receive handler so no further reply reaches this
                                // object after disposal.
                                cmdDevHandle.OnDataReceived -= CmdDev_OnDataReceived;                               
                                cmdDevHandle.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                }

                // Set to null whether or not disposing is true and whether or not the release
                // succeeded.
                cmdDevHandle = null;

                _disposed = true;

            } //_disposed false.
        }

        /// <summary>
        /// Reconnects if needed, then blocks in ReadParameter until a fresh set arrives.
        /// </summary>
        public override void Update()
        {
            if (!cmdDevHandle.IsConnected)
                cmdDevHandle.Connect();

            ReadParameter();

        }
    }
}
