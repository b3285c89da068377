/*
 * Holds a device system log as one unparsed text value.
 */
namespace Telvonex.Onvif.Devices
{
    public class SystemLogInformation
    {
        public SystemLogInformation(string logAsText)
        {
            LogAsText = logAsText;
        }

        public string LogAsText { get; }
    }
}
