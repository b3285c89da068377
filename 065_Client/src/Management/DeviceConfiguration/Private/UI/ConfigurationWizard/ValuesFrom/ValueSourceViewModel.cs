/*
 * Abstract base for a selectable configuration source, holding its display name, model, firmware
 * and Configuration, all set once at construction. Derived sources may override the default-check
 * flag (false) and the show-all-parameters flag (true), which are passed on to the configuration
 * tabs.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom
{
	internal abstract class ValueSourceViewModel : ViewModelBase
	{
		protected ValueSourceViewModel(string name, string model, string firmware, Configuration configuration)
		{
			Firmware = firmware;
			Model = model;
			Name = name;
			Configuration = configuration;
		}

		public string Name { get; private set; }

		public Configuration Configuration { get; private set; }

		public string Model { get; private set; }

		public string Firmware { get; private set; }

		public abstract string ToolTip { get; }

		public virtual bool IsCheckedByDefault => false;

		public virtual bool IsShowAllParametersEnabled => true;
	}
}
