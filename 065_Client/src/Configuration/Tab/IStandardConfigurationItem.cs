namespace Client.Configuration.Tab
{
    /// <summary>
    /// A page of the configuration tab's menu that the container provides (the web pages of components are added
    /// apart from these).
    /// </summary>
    public interface IStandardConfigurationItem : IConfigurationItem
    {
    }
}
