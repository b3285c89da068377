namespace Server.Common.ExternalApi.Common
{
    /// <summary>
    /// Settings of the external API, registered in the settings service by the server program.
    /// </summary>
    public interface IExternalApiSettings
    {
    }
}
