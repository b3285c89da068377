namespace Client.Configuration.ProgramUpgradeCheck.Private
{
	/// <summary>
	/// The result of parsing the latest version published online. Error is kept apart from NoNewVersionAvaible, so a
	/// failed check is not read as being up to date.
	/// </summary>
	internal enum ProgramUpgradeCheckResult
	{
		NewVersionAvailable,
		NoNewVersionAvaible,
		Error
	}
}
