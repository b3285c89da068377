namespace Client.Recording.Settings.Private
{
	using System;
	using System.Xml.Linq;

	using Client.Common.Settings;

	/// <summary>
	/// This upgrades version 0 recording user settings to version 1.
	/// </summary>
	internal class Version0To1 : SettingUpgradeBase
	{
		/// <summary>
		/// Gets the version that this class upgrades from.
		/// </summary>
		/// <value>
		/// The version that this class upgrades from.
		/// </value>
		public override int From
		{
			get { return 0; }
		}

		/// <summary>
		/// Gets the version that this class upgrades to.
		/// </summary>
		/// <value>
		/// The version that this class upgrades to.
		/// </value>
		public override int To
		{
			get { return 1; }
		}

		/// <summary>
		/// Gets the type of the setting.
		/// </summary>
		/// <value>
		/// The type of the setting.
		/// </value>
		public override Type SettingType
		{
			get { return typeof(IRecordingUserSettings); }
		}

		/// <summary>
		/// Upgrades the given setting element to the new version using the old version.
		/// </summary>
		/// <param name="element">The element to upgrade.</param>
		/// <param name="rootElement">The root element.</param>
		/// <returns>
		/// The upgraded element.
		/// </returns>
		public override XElement Upgrade(XElement element, XElement rootElement)
		{
			// A new Recording element is built from the root. The passed element is not read.
			var element1 = new XElement("Recording");

			// Expander states and widths are copied only if the older ExpandablesSettingsData
			// section exists. Otherwise the constructor defaults apply.
			var element2 = rootElement.Element("ExpandablesSettingsData");
			if (element2 != null)
			{
				CopySubElement(element1, element2, "IsBookmarksExpanded");
				CopySubElement(element1, element2, "IsSmartSearchExpanded");
				CopySubElement(element1, element2, "BookmarksWidth");
				CopySubElement(element1, element2, "SmartSearchWidth");
			}

			// These elements are copied under their original names straight from the root.
			CopySubElement(element1, rootElement, "RecordingsVolume");
			CopySubElement(element1, rootElement, "SmartSearchParameters");

			return element1;
		}
	}
}
