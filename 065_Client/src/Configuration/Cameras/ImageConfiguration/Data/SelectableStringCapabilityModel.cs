namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	using System.Collections.Generic;

	/// <summary>
	/// Base type for capabilities asking for a string value.
	/// </summary>
	public class SelectableStringCapabilityModel : ImageCapabilityModel
	{
		/// <summary>
		/// Specifies the supported string values.
		/// </summary>
		public IEnumerable<SelectableStringModel> SelectableStrings
		{
			// May be null, in which case GetSelectableString yields no selection. Settings are
			// matched to entries by Value.
			get { return Get<IEnumerable<SelectableStringModel>>(); }
			set { Set(value); }
		}
	}
}
