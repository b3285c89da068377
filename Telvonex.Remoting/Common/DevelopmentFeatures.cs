namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Feature switches of the remoting layer, copied in from the program's own settings at start.
    /// </summary>
    public static class DevelopmentFeatures
    {
        /// <summary>
        /// When set, only exception types on the client's whitelist are rebuilt from a server fault;
        /// any other fault arrives as a plain FaultException.
        /// </summary>
        public static bool EnableDeserializationWhitelist { get; set; }
    }
}
