/*
 * Holds an RTSP or RTSPU address split into scheme, host, port, path and query. It parses through
 * System.Uri, looks up query parameters case-insensitively, and rebuilds the text form.
 */
using System;
using System.Globalization;

namespace MediaServer.Rtsp
{
    public class RtspUri : ICloneable
    {
        /// <summary>
        /// 554 is used when the URI gives no port.
        /// </summary>
        private const int DefaultRtspOverHttpPort = 554;
        RtspUriScheme scheme;
        string absolutePath;

        public RtspUri()
        {
        }

        public RtspUri(string uri) : this(new Uri(uri))
        {
        }

        public RtspUri(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            // The scheme is compared case-insensitively; anything other than rtsp or rtspu throws
            // FormatException.
            if(uri.Scheme.ToUpperInvariant() != "RTSP" && uri.Scheme.ToUpperInvariant() != "RTSPU")
            {
                throw new FormatException("Scheme Not Supported");
            }
            Scheme = uri.Scheme.ToUpperInvariant() == "RTSPU" ? RtspUriScheme.Rtspu : RtspUriScheme.Rtsp;
            Host = uri.Host;
            Port = uri.Port != -1 ? uri.Port : DefaultRtspOverHttpPort;
            AbsolutePath = uri.AbsolutePath;
            // The query keeps its leading "?", and it is an empty string when the URI has none.
            Query = uri.Query;
        }

        public RtspUriScheme Scheme
        {
            get { return scheme;}
            set { scheme = value;}
        }

        public string Host { get; set; }
        public int? Port { get; set; }
        public string AbsolutePath
        {
            get { return absolutePath; }
            set { absolutePath = value;}
        }
        public string Query { get; set; }

        /// <summary>
        /// Splits on "&amp;" and "?", compares keys without regard to case and returns the first
        /// match. Pieces without exactly one "=" are skipped. For example, with query "?fps=25",
        /// QueryParam("FPS", "10") returns "25", and a missing key returns "10".
        /// </summary>
        public string QueryParam(string param, string defaultValue)
        {
            var queryParams = Query.Split(new[] { '&', '?' });
            foreach (var queryParam in queryParams)
            {
                var keyValue = queryParam.Split(new[] { '=' });
                if (keyValue.Length == 2 && keyValue[0].ToUpperInvariant() == param.ToUpperInvariant())
                {
                    return keyValue[1];
                }
            }
            return defaultValue;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}://{1}{2}{3}{4}",
                                 scheme.AsString(),
                                 (Host != null) ? Host : string.Empty,
                                 (Port != null) ? string.Format(CultureInfo.InvariantCulture, ":{0}", Port) : string.Empty,
                                 (AbsolutePath != null) ? string.Format(CultureInfo.InvariantCulture, "{0}", AbsolutePath) : string.Empty,
                                 (Query != null) ? string.Format(CultureInfo.InvariantCulture, "{0}", Query) : "/" //A "/" is mandatory when url do not contain a Query string
                );
        }

        /// <summary>
        /// All fields are strings, value types or the enum, so the copy shares nothing that can be
        /// changed.
        /// </summary>
        public object Clone()
        {
            return new RtspUri
            {
                Scheme = Scheme,
                Host = Host,
                Port = Port,
                AbsolutePath = AbsolutePath,
                Query = Query
            };
        }
    }
}
