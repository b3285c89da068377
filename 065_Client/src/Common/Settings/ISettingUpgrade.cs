using System;
using System.Xml.Linq;

namespace Client.Common.Settings
{
    /// <summary>
    /// Interface for setting upgrade, contains generic from and to version number as wells as element type
    /// </summary>
    public interface ISettingUpgrade
    {
        /// <summary>
        /// Upgrade from
        /// </summary>
        int From { get;  }

        /// <summary>
        /// Upgrade to 
        /// </summary>
        int To { get;  }

        /// <summary>
        /// Setting type.
        /// </summary>
        Type SettingType { get;}

        /// <summary>
        /// Transform the setting of certain version to new setting of other version.
        /// </summary>
        /// <param name="element">The element containing the setting element.</param>
        /// <param name="rootElement">The root doument element if the upgrade needs to work with other settings.</param>
        /// <returns>The upgraded setting element. It can be the original element if no changes are needed.</returns>
        XElement Upgrade(XElement element, XElement rootElement);

        /// <summary>
        /// Clean up if any objects is used in upgrade that need disposal.
        /// </summary>
        void CleanUp();
    }
}
