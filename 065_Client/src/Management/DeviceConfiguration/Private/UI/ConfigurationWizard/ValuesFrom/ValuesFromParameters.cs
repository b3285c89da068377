/*
 * Carries the can-change-source callback from the configuration page into the value-source view
 * model's factory.
 */
using System;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom
{
	internal class ValuesFromParameters
	{
		public ValuesFromParameters(Func<bool> canChangeValueSource)
		{
			this.CanChangeValueSource = canChangeValueSource;
		}

		public Func<bool> CanChangeValueSource { get; private set; }
	}
}
