/*
 * Represents an RTSP request with a method, URI, version and the headers inherited from
 * RtspCommand. It can render itself as text or ASCII bytes in the format "METHOD uri
 * RTSP/version", one "Key: Value" line per header and a blank line, and it can copy itself.
 */
namespace MediaServer.Rtsp
{
    using System.Text;
    using System;
    using System.Globalization;
    using System.Collections.Generic;

    public class RtspRequest : RtspCommand, ICloneable
    {
        /// <summary>
        /// Defaults to "1.0" until a parsed or explicit version is set.
        /// </summary>
        private string rtspVersion = "1.0";

        public string Method { get; set; }
        public RtspUri RequestUri { get; set; }
        public string RtspVersion
        {
            get { return rtspVersion; }
            set { rtspVersion = value; }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0} {1} RTSP/{2}\r\n", Method, RequestUri, RtspVersion);
            foreach (KeyValuePair<string, string> header in Headers)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, "{0}: {1}\r\n",header.Key, header.Value);
            }
            sb.Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Produces the same text as ToString, encoded as ASCII.
        /// </summary>
        public override byte[] GetBytes()
        {
            var sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0} {1} RTSP/{2}\r\n", Method, RequestUri, RtspVersion);
            foreach (KeyValuePair<string, string> header in Headers)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, "{0}: {1}\r\n",header.Key,header.Value);
            }
            sb.Append("\r\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>
        /// Headers are copied into the new request, but RequestUri is the same object, so changes
        /// to it show in both requests.
        /// </summary>
        public object Clone()
        {
            var request = new RtspRequest
                              {
                                  Method = Method,
                                  RequestUri = RequestUri,
                                  RtspVersion = RtspVersion
                              };
            foreach (var keyValuePair in Headers)
            {
                request.Headers.Add(keyValuePair.Key, keyValuePair.Value);
            }
            return request;
        }
    }
}
