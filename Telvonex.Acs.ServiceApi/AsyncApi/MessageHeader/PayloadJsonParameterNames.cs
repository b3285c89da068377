namespace Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader
{
    /// <summary>
    /// JSON names of the payload fields shared by several messages.
    /// </summary>
    public static class PayloadJsonParameterNames
    {
        public const string ComponentId = "componentId";
        public const string ReplyStatus = "replyStatus";
        public const string ServerIp = "serverIp";
        public const string ServerPort = "serverPort";
        public const string ServerUsername = "serverUsername";
        public const string ServerPassword = "serverPassword";
        public const string ServerDefaultTableName = "serverDefaultTableName";
        public const string Databases = "databases";
        public const string Tablespaces = "tablespaces";
        public const string TableSpaceName = "tableSpaceName";
        public const string TableSpaceFullName = "tableSpaceFullName";
        public const string DatabaseName = "databaseName";
        public const string DatabaseFullName = "databaseFullName";
    }
}
