using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.Core.Logging;
using JetBrains.Annotations;

namespace AcsCore.WebProxy
{
    /// <summary>
    /// Wraps one HTTP or RTSP message so its headers can be read and edited and the message
    /// rebuilt. If parsing fails the message is passed on byte for byte as received.
    /// </summary>
    [PublicAPI]
    public class WebProxyMessage
    {
        /// <summary>
        /// Kept so GetByteArray can return the untouched input when parsing did not succeed.
        /// </summary>
        private readonly byte[] rawMessage;
        /// <summary>
        /// A list rather than a dictionary so repeated header names and their original order
        /// survive a rebuild.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Written back as the first line on rebuild, so request line and status line pass through
        /// unchanged.
        /// </summary>
        private string firstRow;
        /// <summary>
        /// Set only at the end of a parse that reached the header loop; an unsupported protocol or
        /// an exception leaves it false.
        /// </summary>
        private bool parseOk;

        public WebProxyMessage(byte[] rawMessage, bool isRequest = true)
        {
            this.rawMessage = rawMessage;
            IsRequest = isRequest;

            ParseMessage(rawMessage);
        }

        public bool IsRequest { get; }
        public bool IsHttp { get; private set; }
        public bool IsRtsp { get; private set; }
        public string Method { get; private set; }
        public string RelativePath { get; private set; }
        public string ResponseStatus { get; private set; }
        public byte[] Body { get; private set; }

        /// <summary>
        ///     Tries to get a header value by the specified header name.
        /// </summary>
        /// <typeparam name="T">Type to convert to. The type must be convertible from a string.</typeparam>
        /// <param name="name">Name of the header.</param>
        /// <param name="headerValue">Value of the found header.</param>
        /// <returns>True if header found, false otherwise.</returns>
        public bool TryGetHeaderValue<T>(string name, out T headerValue)
        {
            headerValue = default;
            // Name matching is case-sensitive here, unlike TryGetHeaderValues. Only the first
            // non-empty value is used, so a header with an empty value is treated as absent.
            var value = headers.FirstOrDefault(kvp => kvp.Key == name && !string.IsNullOrEmpty(kvp.Value)).Value;

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            try
            {
                // A failed conversion is logged and reported as false rather than thrown, so a
                // malformed header never stops the message from being forwarded.
                var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
                headerValue = (T)converter.ConvertFromString(value);
            }
            catch (Exception ex)
            {
                Log.Warn($"Failed to get values for header ({name}): {ex.Message}");
                return false;
            }

            return true;
        }


        /// <summary>
        ///     Tries to get many values from many headers of the same name, returns a list of casted types
        ///     of the specified type.
        /// </summary>
        /// <typeparam name="T">Type to convert to. The type must be convertible from a string.</typeparam>
        /// <param name="name">Name of the header(s) to search for.</param>
        /// <returns>List of header values, if any is found, null otherwise.</returns>
        public IReadOnlyList<T> TryGetHeaderValues<T>(string name)
        {
            var items = new List<T>();

            // Comparison is case-insensitive, so "CSeq" and "cseq" both match.
            name = name.ToLower(CultureInfo.InvariantCulture);

            var headerValues = headers.Where(kvp => kvp.Key.ToLower(CultureInfo.InvariantCulture) == name && !string.IsNullOrEmpty(kvp.Value));

            // A single value that fails to convert discards all the others and yields null, not a
            // partial list.
            try
            {
                // Attempt to parse type
                var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
                foreach (var header in headerValues)
                {
                    items.Add((T)converter.ConvertFromString(header.Value));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to get values for header ({name}): {ex.Message}");
                return null;
            }

            return items;
        }

        /// <summary>
        ///     Adds a header of specified type to the message.
        /// </summary>
        /// <param name="name">Name of the header.</param>
        /// <param name="value">Value of the header.</param>
        /// <param name="overwrite">If set, any existing value by the name 'name' will be replaced.</param>
        public void AddHeader(string name, string value, bool overwrite = false)
        {
            // Without overwrite a duplicate is appended, so the same name can appear more than
            // once in the rebuilt message.
            if (overwrite)
            {
                // Remove any other headers from the list, i.e. RTSP only allows one header with same name,
                // following headers with the same name should be considered as an error.
                headers.RemoveAll(kvp => kvp.Key == name);
            }

            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        ///     Remove all headers that match the specified name.
        /// </summary>
        /// <param name="name">Header name to remove.</param>
        public void RemoveHeader(string name)
        {
            // Case-sensitive: "content-length" does not remove "Content-Length".
            headers.RemoveAll(kvp => kvp.Key == name);
        }

        /// <summary>
        ///     Returns this WebProxyMessage as a byte array.
        /// </summary>
        /// <returns>Array of bytes (ASCII encoding is assumed).</returns>
        public byte[] GetByteArray()
        {
            // An unparsed message is returned unchanged so that traffic this class does not
            // understand still gets through.
            if (!parseOk)
            {
                return rawMessage;
            }

            var sb = new StringBuilder();
            // AppendLine uses Environment.NewLine, which is "\r\n" on .NET Framework for Windows,
            // matching the separator the parser splits on.
            sb.AppendLine(firstRow);

            foreach (var kvp in headers)
            {
                sb.AppendLine(kvp.Key + ": " + kvp.Value);
            }

            sb.AppendLine();

            // Header text is ASCII encoded, so any non-ASCII character in a header becomes '?'.
            // The body stays as raw bytes.
            var headersBytes = Encoding.ASCII.GetBytes(sb.ToString());

            if (Body == null || Body.Length == 0)
            {
                return headersBytes;
            }

            // The body is appended as raw bytes. A Content-Length header is not recalculated, so a
            // caller that changes the body must update it.
            return headersBytes.Concat(Body).ToArray();
        }

        private void ParseMessage(byte[] rawBytes)
        {
            try
            {
                // Split on the body start
                var splitMessage = Encoding.ASCII.GetString(rawBytes).Split(new[] { "\r\n\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();

                var headers = splitMessage.FirstOrDefault();

                if (splitMessage.Count > 1)
                {
                    // Get the headers length plus "\r\n\r\n" (we split) and copy out the rest as body.
                    var headerLength = Encoding.ASCII.GetBytes(headers + "\r\n\r\n").Length;
                    // Only the first part is taken as headers. Any later "\r\n\r\n" inside the
                    // body stays in the body because the copy is made from the raw bytes.
                    Body = rawBytes.Skip(headerLength).ToArray();
                }

                if (string.IsNullOrEmpty(headers))
                {
                    return;
                }

                // Split to separate rows
                var splitHeader = headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // Determine protocol from first row
                firstRow = splitHeader.First();

                // Returning here leaves parseOk false, so GetByteArray forwards the original bytes
                // untouched.
                if (!CheckForSupportedProtocols(firstRow))
                {
                    return;
                }

                // Get request things
                if (IsRequest)
                {
                    // Request
                    Method = firstRow.Split(' ').FirstOrDefault();
                    // Example: "GET /telvonex-cgi/x HTTP/1.1" gives Method "GET" and RelativePath
                    // "/telvonex-cgi/x".
                    RelativePath = firstRow.Split(' ').Skip(1).FirstOrDefault();
                    ResponseStatus = null;
                }
                else
                {
                    // Response
                    Method = null;
                    RelativePath = null;
                    // Takes the second word of the status line, so with "HTTP/1.1 200 OK" it holds
                    // "200".
                    ResponseStatus = firstRow.Split(' ').Skip(1).FirstOrDefault();
                }

                // Remove first row
                splitHeader.Remove(firstRow);

                // Parse Headers
                foreach (var row in splitHeader)
                {
                    var i = row.IndexOf(":", StringComparison.InvariantCulture);
                    // Rows without a colon, or starting with one, are skipped silently instead of
                    // failing the parse.
                    if (i <= 0)
                    {
                        continue;
                    }

                    var header = row.Substring(0, i);
                    // Splits at the first colon only, so values that contain colons, such as
                    // "Host: a:80", keep them.
                    var value = row.Substring(i + 1).TrimStart(' ');
                    AddHeader(header, value);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Something went wrong while parsing the raw data.
                return;
            }

            parseOk = true;
        }

        /// <summary>
        /// Sets IsHttp and IsRtsp and returns whether the first row uses one of them. Both flags
        /// are reset first, so at most one ends up true.
        /// </summary>
        private bool CheckForSupportedProtocols(string row)
        {
            IsHttp = false;
            IsRtsp = false;

            if (string.IsNullOrEmpty(row))
            {
                return false;
            }

            var splitRow = row.Split(' ');

            // Expected minimum is 3
            if (splitRow.Length < 3)
            {
                return false;
            }

            // Protocol is the last element in a request and the first in a response.
            var protocol = IsRequest ? splitRow[2] : splitRow[0];

            // A substring test, so "HTTPS" or any token containing "http" also counts as HTTP.
            IsHttp = protocol.ToLowerInvariant().Contains("http");
            if (IsHttp)
            {
                return true;
            }

            return IsRtsp = protocol.ToLowerInvariant().Contains("rtsp");
        }
    }
}
