/*
 * Holds the answers collected across the CA wizard pages, plus which NIST curves are offered. Each
 * page reads from and writes to one shared instance.
 */
namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard
{
	public enum GenerateCaEncryptionMethod
	{
		ChooseNist384,
		ChooseNist256,
		ChooseRsa4096,
		ChooseRsa2048
	}

	public class GenerateCaWizardState
	{
		public GenerateCaWizardState(bool nistP256Support, bool nistP384Support, string title)
		{
			SupportNist384 = nistP384Support;
			SupportNist256 = nistP256Support;
			Title = title;
		}

		public string Title { get; set; }

		public string CommonName { get; set; }

		public string Organization { get; set; }

		public string Unit { get; set; }

		public string Country { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string OnlineCertificationStatusProtocol { get; set; }

		public string CertificateRevocationList { get; set; }

		public bool SupportNist384 { get; set; }

		public bool SupportNist256 { get; set; }

		/// <summary>
		/// Defaults to ChooseNist384, the enum's first value, until a page assigns it.
		/// </summary>
		public GenerateCaEncryptionMethod SelectedEncryptionMethod { get; set; }
	}
}
