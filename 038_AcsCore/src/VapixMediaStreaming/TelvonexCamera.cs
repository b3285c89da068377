/*
 * Holds the connection settings for one camera: address, ports for both schemes, video source,
 * credentials, firmware generation, network interface, scheme, certificate callback and optional
 * proxy. It is a mutable holder with no validation. The M-JPEG URL builder and the filter thread
 * creator read Schema to choose between HttpPort and HttpsPort, and the filter thread creator
 * reads GetSchemaValue for the scheme text.
 */
using System.Net.Security;

namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// Represents an TELVONEX camera
    /// </summary>
    public class TelvonexCamera
    {
        /// <summary>
        /// Passes null for the certificate validation callback, which leaves
        /// RemoteCertificateValidationCallback unset; the other arguments go through unchanged.
        /// </summary>
        public TelvonexCamera(
            string address, 
            int videoSource, 
            int httpPort,
            int httpsPort,
            int? firmwareGeneration, 
            string userName, 
            string password, 
            string interfaceId, 
            SchemaMode schemaMode,
            string proxyAddress = null) : this(address, videoSource, httpPort, httpsPort, firmwareGeneration, userName, password, interfaceId, schemaMode, null, proxyAddress)
        {
        }

        /// <summary>
        /// Stores every argument as given, with no checks for null, empty or out-of-range values.
        /// </summary>
        public TelvonexCamera(
            string address,
            int videoSource,
            int httpport,
            int httpsPort,
            int? firmwareGeneration,
            string userName,
            string password,
            string interfaceId,
            SchemaMode schema, 
            RemoteCertificateValidationCallback remoteCertificateValidationCallback,
            string proxyAddress = null
        )
        {
            this.Address = address;
            this.VideoSource = videoSource;
            this.HttpPort = httpport;
            this.HttpsPort = httpsPort;
            this.FirmwareGeneration = firmwareGeneration;
            this.UserName = userName;
            this.Password = password;
            this.InterfaceId = interfaceId;
            Schema = schema;
            RemoteCertificateValidationCallback = remoteCertificateValidationCallback;
            ProxyAddress = proxyAddress;
        }

        public string Address
        {
            get;
            set;
        }

        public int HttpPort
        {
            get;
            set;
        }

        public int HttpsPort
        {
            get;
            set;
        }

        public int VideoSource
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public string InterfaceId
        {
            get;
            set;
        }

        public int? FirmwareGeneration
        {
            get;
            set;
        }

        public SchemaMode Schema
        {
            get;
            set;
        }

        /// <summary>
        /// Passed on into the HTTP connection configuration; it is null when the camera is built
        /// through the shorter constructor.
        /// </summary>
        public RemoteCertificateValidationCallback RemoteCertificateValidationCallback
        {
            get;
            set;
        }

        public string ProxyAddress
        {
            get;
            set;
        }
        
        /// <summary>
        /// Only SchemaMode.Https yields "https"; every other value of Schema yields "http".
        /// </summary>
        public string GetSchemaValue()
        {
            return Schema == SchemaMode.Https ? "https" : "http"; 
        }
    }
}
