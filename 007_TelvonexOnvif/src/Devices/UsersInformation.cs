/*
 * Holds the device's user list as one unparsed text value.
 */
namespace Telvonex.Onvif.Devices
{
    public class UsersInformation
    {
        public UsersInformation(string usersAsText)
        {
            UsersAsText = usersAsText;
        }

        public string UsersAsText { get; }
    }
}
