/*
 * Passes reads or writes through to a wrapped byte filter and copies every chunk it moves into one
 * log file that all instances share, with all shared state guarded by a static lock. A chunk whose
 * first byte is '$' is logged as a length line plus a hex dump of at most 100 bytes; any other
 * chunk is written raw. A header with the instance's name and the time comes before each
 * interleaved chunk and before any chunk whose source or kind differs from the previous one.
 * Whichever constructor or object Log call finds no open stream deletes the old file and opens a
 * new one; finalizing the last instance closes it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using MediaServer.MediaStreaming.RtspOverHttp;

namespace MediaServer
{
    public class InspectorFilter : IByteReadFilter, IByteWriteFilter
    {
        /// <summary>
        /// Caps the hex dump of an interleaved chunk; any bytes past this are shown only as " ...".
        /// </summary>
        private const int MAX_INTERLEAVED_PACKAGE_LOG_SIZE = 100;
        /// <summary>
        /// These three are static, so the header decision in Read and Write looks at the last chunk
        /// logged by any instance, not only this one.
        /// </summary>
        private static bool interleavedData = false;
        private static bool lastInterleavedData = false;
        private static string lastFriendlyName = "-";
        /// <summary>
        /// Set only by the read-side constructor; the write-side constructor sets output instead.
        /// </summary>
        private readonly IByteReadFilter input;
        private readonly IByteWriteFilter output;
        private static readonly object SyncRoot = new object();
        private string friendlyName = string.Empty;
        /// <summary>
        /// Deleted whenever the stream is opened while none is open, so each opening starts from an
        /// empty file.
        /// </summary>
        private static string outputFileName = @"c:\RtspLog.txt";
        /// <summary>
        /// Null until a constructor or the object Log overload opens it, and null again once the
        /// last instance has been finalized.
        /// </summary>
        private static MyFileStream fs = null;
        /// <summary>
        /// Counts constructed instances; the finalizer decrements it and closes the stream when it
        /// reaches zero.
        /// </summary>
        private static int instanceCount = 0;

        /// <summary>
        /// FileMode.Append on a path that was just deleted creates a fresh file; later instances
        /// skip this step and share the stream that is already open.
        /// </summary>
        public InspectorFilter(IByteReadFilter input, string name)
        {
            lock (SyncRoot)
            {
                instanceCount++;
                if (fs == null)
                {
                    File.Delete(outputFileName);
                    fs = new MyFileStream(OutputFileName, FileMode.Append);
                }

                this.input = input;
                FriendlyName = name;
            }
        }

        public InspectorFilter(IByteWriteFilter output, string name)
        {
            lock (SyncRoot)
            {
                instanceCount++;
                if (fs == null)
                {
                    File.Delete(outputFileName);
                    fs = new MyFileStream(OutputFileName, FileMode.Append);
                }

                this.output = output;
                FriendlyName = name;
            }
        }

        /// <summary>
        /// Finalizing the last remaining filter closes the shared stream; the next constructor
        /// or object Log call reopens it and deletes the file again.
        /// </summary>
        ~InspectorFilter()
        {
            lock (SyncRoot)
            {
                if (--instanceCount == 0 && fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
        }

        /// <summary>
        /// Adds a string overload that writes the text as UTF-8 bytes, so headers and hex dumps go
        /// into the same stream as raw chunks.
        /// </summary>
        private class MyFileStream : FileStream
        {
            public MyFileStream(string path, FileMode mode) : base(path, mode)
            {
            }

            public void Write(string text)
            {
                var buffer = Encoding.UTF8.GetBytes(text);

                Write(buffer, 0, buffer.Length);
            }
        }

        public string FriendlyName
        {
            get { return friendlyName; }
            set { friendlyName = value; }
        }

        public static string OutputFileName
        {
            get { return outputFileName; }
            // Changing the path deletes any file at the new path, but an open stream keeps writing
            // to the old path until it is closed and reopened.
            set
            {
                if (outputFileName != value)
                {
                    outputFileName = value;
                    File.Delete(outputFileName);
                }
            }
        }

        /// <summary>
        /// The log step runs after the wrapped read and uses only the result bytes that were read
        /// at the given offset.
        /// </summary>
        public int Read(byte[] buffer, int offset, int length)
        {
            int result = input.Read(buffer, offset, length);
            // A negative result gives an empty chunk, and copying only result bytes keeps stale
            // buffer contents beyond the read out of the log.
            var chunk = new byte[Math.Max(0, result)];
            Array.Copy(buffer, offset, chunk, 0, chunk.Length);
            lock (SyncRoot)
            {
                // The test needs at least two bytes, so a lone '$' counts as plain data.
                interleavedData = chunk.Length > 1 && chunk[0] == '$';


                // Example: two plain chunks in a row from the same filter get one header between
                // them; a following interleaved chunk gets its own, as does every interleaved
                // chunk.
                if (interleavedData || lastFriendlyName != friendlyName || lastInterleavedData != interleavedData)
                {
                    fs.Write(string.Format(CultureInfo.InvariantCulture, "\r\n\r\n{0} {1}\r\n", FriendlyName,
                        GetCurrentTime()));
                }

                if (interleavedData)
                {
                    if (interleavedData)
                    {
                        if (chunk.Length > 3)
                        {
                            // Bytes 2 and 3 form a big-endian length: 0x01 followed by 0x2C gives
                            // 300.
                            int length_ = (chunk[2] << 8) | chunk[3];
                            fs.Write(string.Format(CultureInfo.InvariantCulture, "Interleaved Data Length: {0}\r\n",
                                length_));
                        }
                        else
                        {
                            fs.Write(string.Format(CultureInfo.InvariantCulture, "Interleaved Data. \r\n"));
                        }
                    }

                    fs.Write(ToHexString(chunk, Math.Min(MAX_INTERLEAVED_PACKAGE_LOG_SIZE, chunk.Length)));
                }
                else
                {
                    // Plain chunks are written byte for byte, so text traffic shows up as readable
                    // text in the file.
                    fs.Write(chunk, 0, chunk.Length);
                }

                // Flushing after each chunk keeps the file current; the two statics then record
                // this chunk for the next header decision.
                fs.Flush();
                lastFriendlyName = FriendlyName;
                lastInterleavedData = interleavedData;
            }

            return result;
        }

        /// <summary>
        /// Logs only after the wrapped write has returned, and logs the whole array whatever count
        /// that write reports.
        /// </summary>
        public int Write(byte[] data)
        {
            int result = output.Write(data);
            lock (SyncRoot)
            {
                // Uses the same test and layout as Read, with a slightly different label on the
                // length line.
                interleavedData = data.Length > 1 && data[0] == '$';
                if (interleavedData || lastFriendlyName != friendlyName || lastInterleavedData != interleavedData)
                {
                    fs.Write(string.Format(CultureInfo.InvariantCulture, "\r\n\r\n{0} {1}\r\n", FriendlyName,
                        GetCurrentTime()));
                }

                if (interleavedData)
                {
                    if (data.Length > 3)
                    {
                        int length = (data[2] << 8) | data[3];
                        fs.Write(string.Format(CultureInfo.InvariantCulture, "Interleaved Data. Length: {0}\r\n",
                            length));
                    }
                    else
                    {
                        fs.Write(string.Format(CultureInfo.InvariantCulture, "Interleaved Data.\r\n"));
                    }

                    fs.Write(ToHexString(data, Math.Min(MAX_INTERLEAVED_PACKAGE_LOG_SIZE, data.Length)));
                }
                else
                {
                    fs.Write(data, 0, data.Length);
                }

                fs.Flush();

                lastFriendlyName = FriendlyName;
                lastInterleavedData = interleavedData;
            }

            return result;
        }

        /// <summary>
        /// Opens the stream if none is open, even when the item is then skipped for being null or
        /// empty text; with newLine the text is surrounded by blank lines.
        /// </summary>
        public static void Log(object item, bool newLine)
        {
            lock (SyncRoot)
            {
                if (fs == null)
                {
                    File.Delete(outputFileName);
                    fs = new MyFileStream(OutputFileName, FileMode.Append);
                }

                if (item == null || item.ToString().Length == 0)
                {
                    return;
                }

                if (newLine)
                {
                    fs.Write("\r\n\r\n");
                }

                fs.Write(item.ToString());

                if (newLine)
                {
                    fs.Write("\r\n\r\n");
                }

                fs.Flush();
            }
        }

        /// <summary>
        /// Returns before taking the lock when the array is empty; unlike the object overload it
        /// uses the stream as it stands and does not open one.
        /// </summary>
        public static void Log(byte[] data, bool newLine)
        {
            if (data.Length == 0)
            {
                return;
            }

            lock (SyncRoot)
            {
                if (newLine)
                {
                    fs.Write("\r\n\r\n");
                }

                fs.Write(data, 0, data.Length);
                if (newLine)
                {
                    fs.Write("\r\n\r\n");
                }

                fs.Flush();
                // Clearing the last name makes the next filter chunk print a header, which sets it
                // apart from this raw block.
                lastFriendlyName = string.Empty;
            }
        }

        private static string GetCurrentTime()
        {
            // Local time with a 12-hour hour field and milliseconds, for example 03:07:09.042.
            return DateTime.Now.ToString("hh:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each byte becomes two lowercase hex digits and a space: {0x24, 0x00, 0x01} with length 2
        /// gives "24 00  ...". The capacity allows three characters per byte plus the four of "
        /// ...".
        /// </summary>
        private static string ToHexString(byte[] buffer, int length)
        {
            int length_ = Math.Min(buffer.Length, length);

            var result = new StringBuilder(length_*3 + 4);
            for (int i = 0; i < length_; i++)
            {
                result.AppendFormat(CultureInfo.CurrentCulture, "{0:x2} ", buffer[i]);
            }

            if (length_ < buffer.Length)
            {
                result.Append(" ...");
            }


            return result.ToString();
        }
    }
}
