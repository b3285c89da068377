namespace Server.Common.ExternalApi.Common.Private
{
    public sealed class ExternalApiSettings : IExternalApiSettings
    {
    }
}
