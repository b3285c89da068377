namespace Client.Configuration.ConnectedServices.SoftwareUpgradeCheck.Private
{
	/// <summary>
	/// The result from SystemsOnline check.
	/// </summary>
	internal enum SoftwareUpgradeCheckResult
	{
		/// <summary>
		/// Error is kept separate from NoNewVersionAvaible, so a failed check is not read as being
		/// up to date.
		/// </summary>
		NewVersionAvailable,
		NoNewVersionAvaible,
		Error
	}
}
