namespace Client.Configuration.Discovery
{
    /// <summary>
    /// The add devices page of the configuration tab.
    /// </summary>
    public interface IDiscoveryViewModel
    {
    }
}
