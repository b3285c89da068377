/*
 * Certificate settings parameters that always report the page as beta.
 */
namespace Client.Management.Certificates.GlobalSettings.Private.Acs
{
	internal class AcsCertificatesSettingsViewModelParameters : ICertificatesSettingsViewModelParameters
	{
		public bool IsBeta() => true;
	}
}
