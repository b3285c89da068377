namespace Telvonex.Acs.ServiceApi.AsyncApi.Client
{
    /// <summary>
    /// The client a component answers its own channels with.
    /// </summary>
    public interface IOwnerClient : IClient
    {
    }
}
