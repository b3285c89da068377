namespace Telvonex.MediaStreaming
{
    public static class ApplicationDataFormatConverter
    {
        public static string ToText(ApplicationDataFormat format)
        {
            switch (format)
            {
                case ApplicationDataFormat.Metadata:
                    return "metadata";
                case ApplicationDataFormat.Events:
                    return "events";
                default:
                    return "none";
            }
        }
    }
}
