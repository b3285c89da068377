namespace Client.Recording.WorkspaceRecordings.Export.Private
{
	using Telvonex.MediaEngine.Shared;

	/// <summary>
	/// Contains attributes used in digital signature.
	/// </summary>
	public class DigitalSignatureAttributes
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DigitalSignatureAttributes"/> class.
		/// </summary>
		/// <param name="password">A custom user password that can be used to verify the export integrity. Can be <see langword="null"/>.</param>
		public DigitalSignatureAttributes(string password)
		{
			// Null means no custom password. The value is kept as given, with no trimming or
			// validation.
			this.Password = password;
		}

		/// <summary>
		/// A custom user password that can be used to verify the export integrity. Can be <see langword="null"/>.
		/// </summary>
		public string Password { get; }
	}
}
