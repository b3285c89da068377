namespace Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader
{
    /// <summary>
    /// NATS header keys every message carries.
    /// </summary>
    public static class AcpHeaderNames
    {
        public const string MessageId = "acp-message-id";
        public const string MessageVersion = "acp-message-version";
        public const string HeaderVersion = "acp-header-version";
        public const string Sender = "acp-sender";
        public const string Error = "acp-error";
    }
}
