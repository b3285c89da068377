using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace WellaVan.Interface.ICommand
{
    /// <summary>
    /// Create a Command to retrieve current Device Configuration from STM32 Controller. 
    /// </summary>
    public class CMD_GetDeviceParameter : STM32_Command_Base
    {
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
        /// Frame Number
        /// </summary>
        private readonly ushort _frameNr = 0;
        /// <summary>
        /// Frame Count
        /// </summary>
        private readonly ushort _frameCount = 1;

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

        public ushort FrameNr {
            get
            {
                return _frameNr;
            }
        }

        public ushort FrameCount {
            get
            {
                return _frameCount;
            }
        }

        /// <summary>
        /// Define Command and Header for getting current Device Configuration
        /// </summary>
        public CMD_GetDeviceParameter() : base()
        {
            // BitConverter uses host byte order; on a little-endian host the shifts in GetBytes
            // put the characters back on the wire as "I", "C", "M", "D" in that order.
            _header.Header = BitConverter.ToUInt32(Encoding.ASCII.GetBytes("ICMD"), 0);
            // The device's reply carries this value in its low 12 bits with the top two bits set
            // to 10, e.g. 0x80A0.
            _header.Command = 0x00A0;
            // Length counts the whole frame; this request has no parameter bytes, so it is the 12
            // header bytes alone.
            _header.Length = 0x0c; //12 Byte (STM32-Header only)
 
        } //constructor       

        /// <summary>
        ///  Get Byte Representation of Command
        /// </summary>
        /// <returns>Byte representation of Command</returns>
        public override byte[] GetBytes()
        {
            // Twelve bytes, every field little-endian, low byte first: 4 header, 2 command, 2
            // length, 2 frame number, 2 frame count.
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

            //Note. RAW-HID Transmission ignores trailing Zero-Bytes. STM-Code must evaluate Byte-Length field to get the correct number of bytes. 

            return (payloadList.ToArray());
        }

        /// <summary>
        /// Validate Response Frame belongs to corresponding Command
        /// </summary>
        /// <param name="Data">Response Data Array</param>
        /// <returns>True = Valid Response</returns>
        public override bool ValidateResponse(byte[] Data)
        {
            // An index or decoding exception on a malformed frame ends in the catch below and
            // yields false.
            try
            {
                //Check Response Length
                if (Data.Length < _header.Length)
                {
                    // This also rejects frames too short to hold the 12 header bytes read below.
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
                    // ResponseLength includes the 12 header bytes, so only 16 or 17 is accepted
                    // here, i.e. a 4- or 5-byte payload.
                    if (payloadLength > 0x03 && payloadLength < 0x06)   //Payload Length must be 4 or 5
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
