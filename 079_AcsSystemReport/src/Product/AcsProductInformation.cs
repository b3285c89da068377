/*
 * Supplies fixed names and paths that describe the product to the report, and reads its installed
 * version from the Windows uninstall registry entries.
 */
namespace AcsSystemReport.Product
{
	using System;

	using Microsoft.Win32;

	using SystemReport;

	public class AcsProductInformation : IProductInformation
	{
		/// <summary>
		/// Serves as the product name and the service name, and as the DisplayName prefix searched
		/// for in the uninstall entries.
		/// </summary>
		private const string AcsApplicationNameValue = "TELVONEX Camera Station";
		private const string AcsApplicationVersionValue = "DisplayVersion";
		private const string UninstallKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

		public string DefaultReportPrefix => "AcsSystemReport";

		public string ProductName => AcsApplicationNameValue;

		public string RegistryApplicationValue => AcsApplicationNameValue;

		public string ServiceName => AcsApplicationNameValue;

		public string DatabaseFilePath => @"Telvonex Communications\TELVONEX Camera Station Server\ACS.FDB";

		public string ServerRegistryPath => @"Software\Telvonex Communications\TELVONEX Camera Station Server";

		public string InstalledVersion
		{
			get
			{
				// When the uninstall key cannot be opened, the loop is skipped and null is
				// returned.
				using (var uninstallKey = Registry.LocalMachine.OpenSubKey(UninstallKeyPath))
				{
					if (uninstallKey != null)
					{
						foreach (var subKeyName in uninstallKey.GetSubKeyNames())
						{
							using (var product = uninstallKey.OpenSubKey(subKeyName))
							{
								if (product != null)
								{
									var displayName = product.GetValue("DisplayName");
									// This is an ordinal prefix match, so an entry named TELVONEX
									// Camera Station Server also qualifies; the first match in
									// subkey enumeration order wins.
									if (displayName != null && displayName.ToString().StartsWith(AcsApplicationNameValue, StringComparison.Ordinal))
									{
										return product.GetValue(AcsApplicationVersionValue).ToString();
									}
								}
							}
						}
					}
				}

				return null;
			}
		}
	}
}
