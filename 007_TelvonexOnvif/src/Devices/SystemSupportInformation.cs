/*
 * Holds a device's system support information as one unparsed text value, set at construction.
 */
namespace Telvonex.Onvif.Devices
{
    public class SystemSupportInformation
    {
        public SystemSupportInformation(string supportInformationAsText)
        {
            SupportInformationAsText = supportInformationAsText;
        }

        public string SupportInformationAsText { get;  }
    }
}
