/*
 * Holds immutable SAN values for GenerateAlternateNameExtension. An empty string or null marks a
 * value as absent.
 */
using System.Net;

namespace AdmCli
{
    public record SubjectAlternateName
    {
        private readonly string _userPrincipal;
        private readonly IPAddress? _ip;
        private readonly Uri? _uri;
        private readonly string _dns;
        private readonly string _email;

        public SubjectAlternateName(
            string userPrincipal = "",
            string ip = "",
            Uri? uri = null,
            string dns = "",
            string email = "")
        {
            _userPrincipal = userPrincipal;
            // An empty or unparsable IP string becomes null instead of throwing, so a bad -ip
            // value is dropped without notice.
            _ip = IPAddress.TryParse(ip, out var ipAddress) ? ipAddress : null;
            _uri = uri;
            _dns = dns;
            _email = email;
        }

        public string UserPrincipal => _userPrincipal;
        public IPAddress? Ip => _ip;
        public Uri? Uri => _uri;
        public string Dns => _dns;
        public string Email => _email;
    }
}
