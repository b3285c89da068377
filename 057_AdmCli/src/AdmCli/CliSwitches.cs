/*
 * Holds the literal command-line tokens: two select the command in Program's switch, and five mark
 * optional SAN values for ArgumentReader.
 */
namespace AdmCli
{
    public static class CliSwitches
    {
        public const string GetPrivateKey = "-get-private-key";
        public const string SignCsr = "-sign-csr";
        public const string UserPrincipalSanSwitch = "-up";
        public const string IpAddressSanSwitch = "-ip";
        public const string UriSanSwitch = "-uri";
        public const string DnsSanSwitch = "-dns";
        public const string EmailSanSwitch = "-email";
    }
}
