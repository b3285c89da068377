namespace Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader
{
    public static class AcpMessageVersion
    {
        public const string MessageVersion100 = "1.0.0";
    }
}
