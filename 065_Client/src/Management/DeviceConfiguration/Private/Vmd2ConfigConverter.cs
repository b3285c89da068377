/*
 * Converts motion detection settings between the service DTO and Vmd2Config. The configuration
 * string passes through unchanged in both directions. Window names exist only on Vmd2Config and
 * are derived from the XML in that string.
 */
namespace Client.Management.DeviceConfiguration.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using Telvonex.Core.Extensions;
    using Telvonex.Core.Logging;

    using Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows;

    using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;

    internal static class Vmd2ConfigConverter
    {
        private const string XmlNamedObject = "namedObject";

        private const string XmlAttributeName = "name";

        public static Vmd2Config ToVmd2Config(Vmd2Dto vmd2Dto)
        {
            return new Vmd2Config(vmd2Dto.Configuration, GetWindowNames(vmd2Dto));
        }

        /// <summary>
        /// Only the configuration string is written back; the window names are not stored
        /// separately because they are re-read from that string.
        /// </summary>
        public static Vmd2Dto ToDto(Vmd2Config vmd2Config)
        {
            return new Vmd2Dto(vmd2Config.Config);
        }

        /// <summary>
        /// Collects the name attribute of every namedObject element at any depth, in document
        /// order. A null or empty configuration returns an empty list. Malformed XML is logged as a
        /// warning and also returns an empty list rather than throwing.
        /// </summary>
        public static IList<string> GetWindowNames(Vmd2Dto dto)
        {
            if (string.IsNullOrEmpty(dto.Configuration))
            {
                return new List<string>();
            }

            try
            {
                return XElement.Parse(dto.Configuration).Descendants(XmlNamedObject).Select(
                    element => element.Attribute(XmlAttributeName).Value).ToList();
            }
            catch (XmlException exception)
            {
                Log.Warn(exception);

                return new List<string>();
            }
        }
    }
}
