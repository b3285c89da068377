/*
 * Two places a web page model can be presented, fixed at 0 and 1.
 */
namespace Client.Common.Cache.WebPagePlugins.Data
{
    public enum PresentationPlace
    {
        Tab = 0,
        ConfigurationPage = 1,
    }
}
