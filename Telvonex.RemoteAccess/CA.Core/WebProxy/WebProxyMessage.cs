using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CA.Core.WebProxy
{
    /// <summary>
    /// An HTTP message split into its first line, headers and body, so headers can be read and removed. A message
    /// without a complete header block is passed on byte for byte.
    /// </summary>
    public class WebProxyMessage : IWebProxyMessage
    {
        private static readonly byte[] HeaderEnd = { 13, 10, 13, 10 };

        private readonly byte[] rawMessage;
        private readonly string firstLine;
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly byte[] body;
        private readonly bool parsed;

        public WebProxyMessage(byte[] rawMessage, bool isRequest)
        {
            this.rawMessage = rawMessage;
            IsRequest = isRequest;

            var end = IndexOf(rawMessage, HeaderEnd);
            if (end < 0)
            {
                return;
            }

            var lines = Encoding.ASCII.GetString(rawMessage, 0, end).Split(new[] { "\r\n" }, StringSplitOptions.None);
            firstLine = lines[0];
            foreach (var line in lines.Skip(1))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers.Add(new KeyValuePair<string, string>(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
                }
            }

            body = rawMessage.Skip(end + HeaderEnd.Length).ToArray();
            parsed = true;
        }

        public bool IsRequest { get; }

        public bool TryGetHeaderValue(string name, out string value)
        {
            var header = headers.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            value = header.Value;
            return header.Key != null;
        }

        public void RemoveHeader(string name)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
        }

        public byte[] GetByteArray()
        {
            if (!parsed)
            {
                return rawMessage;
            }

            var head = new StringBuilder(firstLine).Append("\r\n");
            foreach (var header in headers)
            {
                head.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
            }

            head.Append("\r\n");
            return Encoding.ASCII.GetBytes(head.ToString()).Concat(body).ToArray();
        }

        private static int IndexOf(byte[] data, byte[] pattern)
        {
            for (var i = 0; i <= data.Length - pattern.Length; i++)
            {
                var match = true;
                for (var j = 0; j < pattern.Length && match; j++)
                {
                    match = data[i + j] == pattern[j];
                }

                if (match)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
