/*
 * Splits one JPEG image into RTP/JPEG payloads (RFC 2435). The marker parser walks the headers up
 * to the start of scan. It fills RtpJpegHeader with size and type and, while FirstFrame is true,
 * collects DQT tables into RtpQuantHeader. The fragmenter then cuts the remaining scan data into
 * payloads of at most Mtu minus the 12-byte RTP header. Each payload starts with the main header
 * and its running offset, and only the first one also carries the quantization header and tables.
 * Malformed segment lengths or truncated data raise MediaException.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.MediaStreaming;

namespace MediaServer.RtpJpeg
{
    internal class RtpJpegPayloadBuilder
    {
        /// <summary>
        /// Mtu is clamped to 2048..65535 and defaults to 8192. RtpHeaderSize is subtracted from it
        /// because each payload later goes behind a 12-byte RTP header.
        /// </summary>
        private const int MinMtu = 2048;
        private const int RtpHeaderSize = 12;
        private const int MaxMtu = 65535;
        /// <summary>
        /// The smallest DQT segment length accepted: two length bytes plus one precision byte.
        /// </summary>
        private const byte QuantPrefixLen = 3;
        private const byte JpegMarker = 0xFF;
        private const byte JpegMarkerSoi = 0xD8; /* start of image */
        private const byte JpegMarkerJfif = 0xE0; /* jfif marker */
        private const byte JpegMarkerCmt = 0xFE; /* comment */
        private const byte JpegMarkerDqt = 0xDB; /* define quantization table */
        private const byte JpegMarkerSof = 0xC0; /* start of frame */
        private const byte JpegMarkerDht = 0xC4; /* huffman table */
        private const byte JpegMarkerSos = 0xDA; /* start of stream */
        private const byte JpegMarkerEoi = 0xD9; /* end of image */

        private int mtu = 8192;
        /// <summary>
        /// Persists across calls. When it is false, DQT tables are skipped, but the first payload
        /// still carries a quantization header with Length 0 and no tables.
        /// </summary>
        private bool firstFrame = true;

        public int Mtu
        {
            get { return mtu; }
            set { mtu = Math.Min(MaxMtu, Math.Max(MinMtu, value)); }
        }

        public bool FirstFrame
        {
            get { return firstFrame; }
            set { firstFrame = value; }
        }

        public List<byte[]> BuildPayload(byte[] jpegImage)
        {
            // Fresh headers are created on each call, so the fragment offset starts at 0 for every
            // image.
            var quantHeader = new RtpQuantHeader();
            var quantizerTables = new List<byte[]>();
            var jpegHeader = new RtpJpegHeader();
            int currentOffset = 0;

            // we need to copy the quantizer tables
            ParseJpegHeaderAndReadQuantTables(jpegImage, ref currentOffset, ref jpegHeader, ref quantHeader, quantizerTables);

            return BuildAndFragmentizePayload(jpegImage, currentOffset, jpegHeader, quantHeader, quantizerTables);
        }

        /// <summary>
        /// Walks the markers up to SOS and leaves offset at the start of the scan data. SOF sets
        /// the size and type; DQT collects tables. Other markers skip their whole segment;
        /// markers without a length field skip nothing more, and EOI skips two bytes.
        /// </summary>
        private void ParseJpegHeaderAndReadQuantTables(byte[] jpegImage,
                                                       ref int offset, 
                                                       ref RtpJpegHeader jpegHeader,
                                                       ref RtpQuantHeader quantHeader,
                                                       ICollection<byte[]> jpegQuantizerTables)
        {
            bool restartMarker = false;
            // Each pass reads one marker. RtpJpegPayScanMarker leaves offset at the byte after FF
            // xx, which is where a segment's length field starts.
            while (!restartMarker && offset < jpegImage.Length)
            {
                var marker = RtpJpegPayScanMarker(jpegImage, ref offset);
                switch (marker)
                {
                    case JpegMarkerDht:
                    case JpegMarkerJfif: //Skip
                    case JpegMarkerCmt: //Skip
                        // A JPEG segment length counts its own two bytes, so adding it jumps
                        // straight to the next marker.
                        offset += RtpJpegPayHeaderSize(jpegImage, offset);
                        break;
                    case JpegMarkerDqt: //Get quantization tables 
                        // Q is 0x80 from the RtpJpegHeader constructor, so this test depends on
                        // firstFrame here.
                        if (jpegHeader.Q >= 128 && firstFrame)
                        {
                            RtpJpegPayReadQuantTable(jpegImage, offset, jpegQuantizerTables, ref quantHeader);
                        }
                        offset += RtpJpegPayHeaderSize(jpegImage, offset);
                        break;
                    case JpegMarkerSof: //Get Height and Width 
                        // The SOF fields read below span 10 bytes from the length field: length 2,
                        // precision 1, height 2, width 2, component count 1, first component id 1
                        // and first sampling byte 1.
                        EnsureAvailable(jpegImage, offset, 10);
                        // Pixels are divided by 8. For example, a 640x480 image gives Width 80 and
                        // Height 60.
                        jpegHeader.Height = (byte)((jpegImage[offset + 3] * 256 + jpegImage[offset + 4]) / 8);
                        jpegHeader.Width = (byte)((jpegImage[offset + 5] * 256 + jpegImage[offset + 6]) / 8);
                        // A first-component sampling byte of 0x21 (horizontal 2, vertical 1) gives
                        // type 0; any other value gives type 1.
                        jpegHeader.Type = (jpegImage[offset + 9] == ((2 << 4) | 1)) ? (byte)0 : (byte)1;
                        offset += RtpJpegPayHeaderSize(jpegImage, offset);
                        break;
                    case JpegMarkerSos: /* start of scan: image data comes after this  */
                        // The SOS length covers the whole scan header, so offset lands on the
                        // first entropy-coded byte and parsing stops.
                        offset += RtpJpegPayHeaderSize(jpegImage, offset);
                        restartMarker = true; //Abort parsing here, all headers found
                        break;
                    default:
                        // EOI advances two more bytes. SOI, RST0 to RST7 and 0x01 have no length
                        // field, so nothing more is skipped for them. Every other marker skips its
                        // whole segment.
                        if (marker == JpegMarkerEoi)
                            offset += 2;
                        else if (marker != JpegMarkerSoi && (marker < 0xD0 || marker > 0xD7) && marker != 0x01)
                            offset += RtpJpegPayHeaderSize(jpegImage, offset);
                        break;
                }
            }
        }

        /// <summary>
        /// Computes the size of the next payload. The first payload holds the main header, the
        /// 4-byte quantization header, all the tables and the remaining data; later payloads hold
        /// only the 8-byte header and data. The result is capped at Mtu minus 12.
        /// </summary>
        private int GetPayloadSize(bool firstPart,
                                   int jpegImageSize, 
                                   int jpegImageOffset, 
                                   int quantTablesSizeSize)
        {
            int payloadSize;
            if (firstPart)
            {
                payloadSize = (jpegImageSize - jpegImageOffset) +
                              (RtpJpegHeader.Size + RtpQuantHeader.Size) + quantTablesSizeSize;
            }
            else
            {
                payloadSize = (jpegImageSize - jpegImageOffset) + RtpJpegHeader.Size;
            }

            var maxPayloadSize = mtu - RtpHeaderSize;
            
            // Example: with Mtu 8192 the cap is 8180. A first payload with two 64-byte tables has
            // 140 bytes of headers, so it carries up to 8040 bytes of image data.
            return (payloadSize >= maxPayloadSize) ? maxPayloadSize : payloadSize;
        }

        private List<byte[]> BuildAndFragmentizePayload(byte[] jpegImageData,
                                                        int jpegImageOffset,
                                                        RtpJpegHeader jpegHeader,
                                                        RtpQuantHeader quantHeader,
                                                        ICollection<byte[]> jpegQuantizerTables)
        {
            var jpegByteArrays = new List<byte[]>();
            var firstPart = true;
            var quantTablesSize = GetQuantizerTablesSize(jpegQuantizerTables);
            // Runs until all bytes from jpegImageOffset onward have been packed. If parsing
            // consumed the whole image, the result is an empty list.
            while (jpegImageData.Length > jpegImageOffset)
            {
                var payloadLength = GetPayloadSize(firstPart, jpegImageData.Length, jpegImageOffset, quantTablesSize);

                var packetByte = new byte[payloadLength];
                var dataOffset = 0;
                // The main header is copied before Offset is advanced, so each payload carries the
                // offset of its own first data byte.
                Buffer.BlockCopy(jpegHeader.GetData(), 0, packetByte, dataOffset, RtpJpegHeader.Size);
                dataOffset += RtpJpegHeader.Size;

                int dataLength;
                if (firstPart)
                {
                    Buffer.BlockCopy(quantHeader.GetData(), 0, packetByte, dataOffset, RtpQuantHeader.Size);
                    dataOffset += RtpQuantHeader.Size;
                    foreach (var jpegQuantizerTable in jpegQuantizerTables)
                    {
                        Buffer.BlockCopy(jpegQuantizerTable, 0, packetByte, dataOffset, jpegQuantizerTable.Length);
                        dataOffset += jpegQuantizerTable.Length;
                    }
                    // Whatever is left after the headers and tables is image data.
                    dataLength = payloadLength - RtpJpegHeader.Size - RtpQuantHeader.Size - quantTablesSize;
                }
                else
                {
                    dataLength = payloadLength - RtpJpegHeader.Size;
                }

                Buffer.BlockCopy(jpegImageData, jpegImageOffset, packetByte, dataOffset, dataLength);
                jpegImageOffset += dataLength;
                jpegByteArrays.Add(packetByte);

                // Example: if the first payload carried 8040 data bytes, the second payload's
                // Offset is 8040.
                jpegHeader.Offset += dataLength;

                firstPart = false; // Only send the quantizer tables once
            }
            return jpegByteArrays;
        }

        /// <summary>
        /// The combined byte count of all collected tables, excluding the per-table precision
        /// bytes, which are not copied.
        /// </summary>
        private static int GetQuantizerTablesSize(IEnumerable<byte[]> jpegQuantizerTables)
        {
            var size = 0;
            foreach (var jpegQuantizerTable in jpegQuantizerTables)
            {
                size += jpegQuantizerTable.Length;
            }
            return size;
        }

        /// <summary>
        /// Reads each table of a DQT segment. The segment starts with 2 length bytes, and each
        /// table follows its own precision/id byte.
        /// </summary>
        private static void RtpJpegPayReadQuantTable(byte[] data,
                                                     int offset,
                                                     ICollection<byte[]> quantizerTables, 
                                                     ref RtpQuantHeader quantHeader)
        {
            // The segment length includes its two length bytes, so offset plus size is the first
            // byte after the segment and pos starts at the first precision/id byte.
            var size = RtpJpegPayHeaderSize(data, offset);
            if (size < QuantPrefixLen)
            {
                throw new MediaException("Invalid JPEG quantization table segment length: " + size);
            }
            var end = offset + size;
            var pos = offset + 2;
            while (pos < end)
            {
                var precision = data[pos];
                // Bit 0x10 of the precision/id byte marks a 16-bit table. The bit set in Precision
                // is chosen by the number of tables collected so far in this image.
                if ((precision & 0x10) != 0)
                {
                    quantHeader.Precision |= (byte)(1 << quantizerTables.Count);
                }
                else
                {
                    quantHeader.Precision = 0;
                }
                // 64 bytes for an 8-bit table and 128 for a 16-bit table, capped at the bytes left
                // in the segment. For example, a 132-byte segment yields two 64-byte tables, since
                // each table consumes 65 bytes including its id byte.
                var tableSize = Math.Min((precision & 0x10) != 0 ? 128 : 64, end - pos - 1);

                var quantizerTable = new byte[tableSize];
                // The table size is added to the 16-bit Length.
                quantHeader.Length += (ushort)tableSize;
                quantizerTables.Add(quantizerTable);
                // The copy source must lie inside the image. If it does not, the sizes are logged
                // and a MediaException is thrown before any bytes are copied.
                if(data.Length < pos + 1 + tableSize || quantizerTable.Length < tableSize)
                {
                    var msg = Txt.I($"Data Length: {data.Length}, Data Offset: {pos + 1} | ", $"Dest Length: {quantizerTable.Length} | Copy Length: {tableSize}");
                    Log.Debug(msg);
                    throw new MediaException("ReadQuantTable copy operation out of bounds: " + msg);
                }
                Buffer.BlockCopy(data, pos + 1, quantizerTable, 0, tableSize);
                pos += 1 + tableSize;
            }
        }

        private static int RtpJpegPayHeaderSize(byte[] bytes, int offset)
        {
            EnsureAvailable(bytes, offset, 2);
            // Big-endian 16-bit length read from the two bytes at offset. Values below 2 cannot
            // cover their own length field and are rejected.
            var size = (bytes[offset] << 8) + bytes[offset + 1];
            if (size < 2)
            {
                throw new MediaException("Invalid JPEG segment length: " + size);
            }
            return size;
        }

        private static void EnsureAvailable(byte[] bytes, int offset, int count)
        {
            // The test is written as offset compared with Length minus count, which checks that
            // count bytes exist starting at offset.
            if (offset < 0 || offset > bytes.Length - count)
            {
                throw new MediaException("JPEG segment exceeds image data at offset " + offset);
            }
        }

        /// <summary>
        /// Returns the marker byte and leaves offset just after it.
        /// </summary>
        private static byte RtpJpegPayScanMarker(byte[] bytes, ref int offset)
        {
            // Skips stuffing and any non-marker bytes until a 0xFF is found or only the last byte
            // remains.
            while (bytes[offset] != 0xFF && offset < bytes.Length - 1) //Skip anything until marker is found.
                offset++;

            // Reaching the last byte reports EOI. The parser then adds 2, which pushes offset past
            // the end and ends its loop.
            if (offset == bytes.Length - 1)
                return JpegMarkerEoi; // No more markers assign value to exit parsing

            offset++; //Bypass 0xFF
            var marker = bytes[offset++];
            return marker;
        }
    }    
}
