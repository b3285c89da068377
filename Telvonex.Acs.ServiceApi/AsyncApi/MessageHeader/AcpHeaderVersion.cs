namespace Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader
{
    public static class AcpHeaderVersion
    {
        public const string HeaderVersion200 = "2.0.0";
    }
}
