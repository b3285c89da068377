namespace Telvonex.Acs.ServiceApi.AsyncApi.Channel
{
    /// <summary>
    /// Marker of a channel interface; its subject is given by ChannelAttribute.
    /// </summary>
    public interface IChannel
    {
    }
}
