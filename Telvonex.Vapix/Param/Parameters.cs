namespace Telvonex.Vapix.Param
{
    /// <summary>
    /// Names of device parameters, as param.cgi lists them (without the "root." prefix).
    /// </summary>
    public static class Parameters
    {
        public static class Properties
        {
            public static class System
            {
                public const string SerialNumber = "Properties.System.SerialNumber";
            }
        }

        public static class Network
        {
            public const string BootProto = "Network.BootProto";
        }
    }
}
