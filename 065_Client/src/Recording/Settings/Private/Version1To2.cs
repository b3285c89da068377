/*
 * Upgrades recording client settings from version 1 to version 2 by raising a stored camera
 * frame-rate limit of exactly 60 to 120.
 */
namespace Client.Recording.Settings.Private
{
    using System.Xml.Linq;

    internal class Version1To2 : Common.Settings.SettingUpgradeBase
    {
        public override int From
        {
            get { return 1; }
        }

        public override int To
        {
            get { return 2; }
        }

        public override System.Type SettingType
        {
            get { return typeof(IRecordingClientSettings); }
        }

        /// <summary>
        /// The element is changed in place and returned. A missing limit, or any value other than
        /// 60, passes through unchanged.
        /// </summary>
        public override XElement Upgrade(XElement element, XElement rootElement)
        {
            XElement frameRateLimitElement = element.Element("CameraFrameRateLimit");
            if (frameRateLimitElement != null && frameRateLimitElement.Value == "60")
            {
                frameRateLimitElement.Value = "120";
            }

            return element;
        }
    }
}
