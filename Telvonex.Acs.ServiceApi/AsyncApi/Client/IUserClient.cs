namespace Telvonex.Acs.ServiceApi.AsyncApi.Client
{
    /// <summary>
    /// The client a component calls other components' channels with.
    /// </summary>
    public interface IUserClient : IClient
    {
    }
}
