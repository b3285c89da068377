namespace MediaServer.Rtsp
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The headers of an RTSP request or response, in the order added; names compare without case.
    /// A missing header reads as an empty string (Content-Length as 0).
    /// </summary>
    public class RtspHeaderCollection : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public string CSeq
        {
            get { return this.Get("CSeq"); }
            set { this.Set("CSeq", value); }
        }

        public string Session
        {
            get { return this.Get("Session"); }
            set { this.Set("Session", value); }
        }

        public int ContentLength
        {
            get
            {
                int length;
                return int.TryParse(this.Get("Content-Length"), NumberStyles.Integer, CultureInfo.InvariantCulture, out length) ? length : 0;
            }

            set { this.Set("Content-Length", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public string ContentBase
        {
            get { return this.Get("Content-Base"); }
            set { this.Set("Content-Base", value); }
        }

        public string ContentType
        {
            get { return this.Get("Content-Type"); }
            set { this.Set("Content-Type", value); }
        }

        public string Range
        {
            get { return this.Get("Range"); }
            set { this.Set("Range", value); }
        }

        public string Require
        {
            get { return this.Get("Require"); }
            set { this.Set("Require", value); }
        }

        public string Transport
        {
            get { return this.Get("Transport"); }
            set { this.Set("Transport", value); }
        }

        public string Allow
        {
            get { return this.Get("Allow"); }
            set { this.Set("Allow", value); }
        }

        public void Add(string name, string value)
        {
            this.headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public bool Contains(string name)
        {
            return this.headers.Any(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool TryGetValue(string name, out string value)
        {
            foreach (var header in this.headers)
            {
                if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = header.Value;
                    return true;
                }
            }

            value = null;
            return false;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return this.headers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private string Get(string name)
        {
            string value;
            return this.TryGetValue(name, out value) ? value ?? string.Empty : string.Empty;
        }

        private void Set(string name, string value)
        {
            var index = this.headers.FindIndex(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            var header = new KeyValuePair<string, string>(name, value);
            if (index >= 0)
            {
                this.headers[index] = header;
            }
            else
            {
                this.headers.Add(header);
            }
        }
    }
}
