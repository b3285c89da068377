using System.Xml.Linq;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Reads setting elements from one root XML element shared by all settings.
    /// </summary>
    internal interface ISettingsLoader
    {
        /// <summary>
        /// Gets the root XML element containing all settings.
        /// </summary>
        XElement RootElement { get; }

        /// <summary>
        /// Returns the settings represented as a XML element.
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        XElement ReadElement(ISettings setting);
    }
}
