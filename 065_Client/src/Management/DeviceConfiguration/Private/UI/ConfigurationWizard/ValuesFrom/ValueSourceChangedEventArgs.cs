/*
 * Event data carrying the value source that has just been selected in the value-source selector.
 */
using System;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom
{
	internal class ValueSourceChangedEventArgs : EventArgs
	{
		public ValueSourceChangedEventArgs(ValueSourceViewModel newItem)
		{
			NewItem = newItem;
		}

		public ValueSourceViewModel NewItem { get; private set; }
	}
}
