using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WellaVan.Interface.ICommand
{
    /// <summary>
    /// Create a Command to send a new Device Configuration to STM32 Controller. 
    /// </summary>
    public class CMD_SetDeviceParameter : STM32_Command_Base
    {
        /// <summary>
        /// Store Parameter control Set 
        /// </summary>
        private Mavic_DeviceParameter_Base _parameterControlSet;

        /// <summary>
        /// Define Expected Response Timeout of 200ms. 
        /// </summary>
        const int _defaultTimeout_ms = 200;
        /// <summary>
        /// Command Identifier 
        /// </summary>
        const ushort CommandIdentifier = 0xC000; //STM32-Command.     

        /// <summary>
        /// Command Header
        /// </summary>
        private STM32CommandHeader _header = default(STM32CommandHeader);
        /// <summary>
        /// Additional Payload appended after the Parameter control Set
        /// </summary>
        private List<byte> _parameterPayload = null;
        /// <summary>
        /// Frame Number
        /// </summary>
        private ushort _frameNr = 0;
        /// <summary>
        /// Frame Count
        /// </summary>
        private ushort _frameCount = 1;

        public override STM32CommandHeader Header
        {
            get { return _header; }
        }

        public override bool ResponseExpected
        {
            get { return true; }
        }

        public override int ResponseTimeout_ms
        {
            get
            {
                return _defaultTimeout_ms;
            }
        }

        public ushort FrameNr
        {
            get
            {
                return _frameNr;
            }
        }

        public ushort FrameCount
        {
            get
            {
                return _frameCount;
            }
        }

        /// <summary>
        /// Define Command and Header for setting new Device Configuration
        /// </summary>        
        public CMD_SetDeviceParameter(Mavic_DeviceParameter_Base ParameterControlSet) : base()
        {
            _header.Header = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("ICMD"), 0);
            _header.Command = 0x00A1;
            // Length is 12 plus the parameter bytes; a 4-byte parameter set gives 16.
            _header.Length = (ushort)(0x0c + ParameterControlSet.ByteCount); //Header Length + Parameter Length
            _parameterControlSet = ParameterControlSet;
        } //constructor  

        /// <summary>
        /// Define Command and Header for setting new Device Configuration
        /// </summary>      
        /// <param name="ParameterPayload">Device-specific Display_string.</param>
        public CMD_SetDeviceParameter(Mavic_DeviceParameter_Base ParameterControlSet, List<byte> ParameterPayload) : base()
        {
            // A 64-byte HID report is the limit: header, parameter set and payload together must
            // stay below 64 bytes. ParameterPayload must not be null.
            if ((ParameterPayload.Count + 0x0C + ParameterControlSet.ByteCount) < 64)
            {
                _header.Header = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("ICMD"), 0);
                _header.Command = 0x00A1;
                _header.Length = (ushort)(0x0c + ParameterControlSet.ByteCount + ParameterPayload.Count); //Header Length + Parameter Length + Payload Length
                _parameterControlSet = ParameterControlSet;
                _parameterPayload = ParameterPayload;
            }
            else
            {                
                _header.Header = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("ICMD"), 0);
                _header.Command = 0x00A1;
                int keptPayloadCount = Math.Max(0, 64 - 1 - 0x0C - ParameterControlSet.ByteCount);
                _header.Length = (ushort)(0x0c + ParameterControlSet.ByteCount + keptPayloadCount); //Header Length + Parameter Length + Payload Length
                _parameterControlSet = ParameterControlSet;
                // Only as many payload bytes are kept as fit below the 64-byte report limit.
                _parameterPayload = ParameterPayload.GetRange(0, keptPayloadCount);
            }                        
        } //constructor  

        /// <summary>
        ///  Get Byte Representation of Command
        /// </summary>
        /// <returns>Byte representation of Command</returns>
        public override byte[] GetBytes()
        {
            // Same 12-byte little-endian header as CMD_GetDeviceParameter; the parameter set and
            // payload follow in the order that Length counts them.
            List<byte> payloadList = new List<byte>(64)  //Payload. Data Array for SendData()-information. StandardSize 64Byte.                        
                {
                    (byte)((_header.Header >> 0) & 0xFF ), //Header
                    (byte)((_header.Header >> 8) & 0xFF ), //Header
                    (byte)((_header.Header >> 16) & 0xFF ), //Header
                    (byte)((_header.Header >> 24) & 0xFF ), //Header
                    (byte)((_header.Command >> 0) & 0xFF ), //Command
                    (byte)((_header.Command >> 8) & 0xFF ), //Command
                    (byte)((_header.Length >> 0) & 0xFF ), //Length
                    (byte)((_header.Length >> 8) & 0xFF ), //Length
                    (byte)((_frameNr >> 0) & 0xFF ), //FrameNr.
                    (byte)((_frameNr >> 8) & 0xFF ), //FrameNr.
                    (byte)((_frameCount >> 0) & 0xFF ), //FrameCount
                    (byte)((_frameCount >> 8) & 0xFF ) //FrameCount
                };

            // The bytes are taken from the parameter object now, not at construction, so the frame
            // reflects that object as it is when GetBytes is called.
            payloadList.AddRange(_parameterControlSet.GetBytes());

            // A null or empty payload adds nothing, leaving a header-plus-parameter frame.
            if (_parameterPayload != null)
            {
                if (_parameterPayload.Count > 0)
                {
                    payloadList.AddRange(_parameterPayload);
                }
            }
            return (payloadList.ToArray());
        }

        /// <summary>
        /// Validate Response Frame belongs to corresponding Command
        /// </summary>
        /// <param name="Data">Response Data Array</param>
        /// <returns>True = Valid Response</returns>
        public override bool ValidateResponse(byte[] Data)
        {
            // A malformed frame that throws while being decoded ends in the catch and returns
            // false.
            try
            {
                //Check Response Length
                if (Data.Length < _header.Length)
                {
                    // The response must be at least as long as this request's Length, which
                    // includes the parameter and payload bytes.
                    return false;
                }
                int byteIndex = 0;

                //Check Response Identifier
                String responseHeader = Encoding.ASCII.GetString(Data, byteIndex, 0x04);
                byteIndex += 0x04;
                ushort Command = ((ushort)((Data[byteIndex]) | (Data[byteIndex + 1] << 8)));
                byteIndex += 0x02;
                ushort ResponseLength = ((ushort)((Data[byteIndex]) | (Data[byteIndex + 1] << 8)));
                byteIndex += 0x02;
                ushort FrameNumber = ((ushort)((Data[byteIndex]) | (Data[byteIndex + 1] << 8)));
                byteIndex += 0x02;
                ushort FrameCount = ((ushort)((Data[byteIndex]) | (Data[byteIndex + 1] << 8)));
                byteIndex += 0x02;

                //check Header ASCII Code "ICMD"
                if (!responseHeader.Contains("ICMD"))
                {
                    return false;
                }

                //Check Command type
                if (((Command & 0x0FFF) == _header.Command) &&   //Check Command Identifier
                    ((ushort)(Command & 0xC000) == 0x8000)      //Check  Response Bit  
                   )
                {
                    //Check Response Length                    
                    int payloadLength = (ResponseLength) - _header.Length; //Total Response Length - Header Length
                    // _header.Length here includes the sent parameter and payload bytes, so the
                    // reply's length field must exceed it by 4 or 5; e.g. a 16-byte request
                    // accepts only 20 or 21.
                    if (payloadLength > 0x03 && payloadLength < 0x06)   //Payload Length must be 4 (Notify) or 5(ACK) for SetFunction
                    {
                        return true;
                    }
                }

            }
            catch (System.Exception ex)
            {
            }

            //any exception or error lead to invalid response result
            return false;

        }
    }
}
