namespace Telvonex.Log4NetLogger
{
    /// <summary>Where a log4net configuration came from.</summary>
    public enum Log4NetConfigurationSourceType
    {
        File,
        EmbeddedResource,
        Console
    }
}
