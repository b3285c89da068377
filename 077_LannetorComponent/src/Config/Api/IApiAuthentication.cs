namespace Lannetor.Component.Config.Api;

public interface IApiAuthentication
{
    bool IsValidApiKey(string apiKey);
}
