/*
 * Represents an RTSP response made of a status line, headers and optional SDP body. Setting
 * SdpData keeps the Content-Length header equal to the SDP text length; after the SDP object is
 * changed in place, UpdateContentLength must be called again. The factory methods build replies
 * that copy the version, CSeq and session from a request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MediaServer.Sdp;

namespace MediaServer.Rtsp
{
    public class RtspResponse : RtspCommand, ICloneable
    {
        private const string RtspVer10 = "1.0";
        private SdpSessionDescription sdpData;
        private string sdpDataAsString;

        /// <summary>
        /// The default is version 1.0 with status 200 OK.
        /// </summary>
        public RtspResponse() : this("200", "OK")
        {
        }

        public RtspResponse(string statusCode, string statusPhrase)
        {
            StatusCode = statusCode;
            StatusPhrase = statusPhrase;
            RtspVersion = RtspVer10;
        }

        /// <summary>
        /// Copies CSeq from the request and copies Session only when the request has one.
        /// </summary>
        public RtspResponse(RtspRequest request, string statusCode, string statusPhrase)
        {
            StatusCode = statusCode;
            StatusPhrase = statusPhrase;
            RtspVersion = request.RtspVersion;
            Headers.CSeq = request.Headers.CSeq;
            if (request.Headers.Session.Length > 0)
            {
                Headers.Session = request.Headers.Session;
            }
        }

        public string StatusCode { get; set; }
        public string StatusPhrase { get; set; }
        public string RtspVersion { get; set; }

        public SdpSessionDescription SdpData
        {
            get { return sdpData; }
            set
            {
                sdpData = value;
                // Content-Length is the character count of the SDP text, which matches its byte
                // count once encoded as ASCII.
                if (value != null)
                {
                    sdpDataAsString = sdpData.ToString();
                    Headers.ContentLength = sdpDataAsString.Length;
                }
                else
                {
                    sdpDataAsString = null;
                    Headers.ContentLength = 0;
                }
            }
        }

        public static RtspResponse CreateOkResponse(RtspRequest request)
        {
            return new RtspResponse(request, "200", "OK");
        }

        public static RtspResponse CreateMethodNotAllowedResponse(RtspRequest request)
        {
            return new RtspResponse(request, "405", "Method Not Allowed");
        }

        public static RtspResponse CreateMethodNotValidInThisStateResponse(RtspRequest request)
        {
            return new RtspResponse(request, "455", "Method Not Valid in This State");
        }

        public static RtspResponse CreateOptionNotSupported(RtspRequest request)
        {
            return new RtspResponse(request, "551", "Option not supported");
        }

        /// <summary>
        /// Recomputes Content-Length from the current SDP; when there is no SDP it leaves the
        /// header unchanged.
        /// </summary>
        public void UpdateContentLength()
        {
            if (sdpData != null)
            {
                sdpDataAsString = sdpData.ToString();
                Headers.ContentLength = sdpDataAsString.Length;
            }
        }

        /// <summary>
        /// After the status line and headers comes a blank line and then the SDP text, if there is
        /// any.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.CurrentCulture,"RTSP/{0} {1} {2}\r\n", RtspVersion, StatusCode, StatusPhrase);

            foreach (var header in Headers)
            {
                sb.AppendFormat(CultureInfo.CurrentCulture, "{0}: {1}\r\n", header.Key, header.Value);
            }
            sb.Append("\r\n");
            if (sdpData != null)
            {
                sb.Append(sdpData);
            }
            return sb.ToString();
        }

        public override byte[] GetBytes()
        {
            return Encoding.ASCII.GetBytes(ToString());
        }

        public object Clone()
        {
            // The SDP is cloned, and assigning it through the property also sets Content-Length
            // before the headers are copied below.
            var response = new RtspResponse
                               {
                                   StatusCode = StatusCode,
                                   StatusPhrase = StatusPhrase,
                                   RtspVersion = RtspVersion,
                                   SdpData = (SdpData != null) ? (SdpSessionDescription) SdpData.Clone() : null
                               };
            foreach (KeyValuePair<string, string> keyValue in Headers)
            {
                response.Headers.Add(keyValue.Key,keyValue.Value);
            }
            return response;
        }
    }
}
