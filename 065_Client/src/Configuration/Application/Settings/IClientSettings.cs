/*
 * Sets the Acs auto-start setting and returns a bool result.
 */
namespace Client.Configuration.Application.Settings
{
    public interface IClientSettings
    {
        bool SetAcsAutoStart(bool value);
    }
}
