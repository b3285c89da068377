/*
 * Supplies the WCF product suffix as the fixed string "ACM".
 */
using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings
{
	public class AcmWcfSettings : IWcfSettings
	{
		#region Properties

		public string ProductSuffix
		{
			get { return "ACM"; }
		}

		#endregion Properties
	}
}
