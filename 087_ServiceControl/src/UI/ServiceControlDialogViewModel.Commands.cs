namespace ServiceControl.UI
{
	using ServiceControl.UI.Commands;

	/// <summary>
	/// The rest of the dialog view model: its Save and Default values commands (the part the constructor calls).
	/// </summary>
	public partial class ServiceControlDialogViewModel
	{
		/// <summary>
		/// Both act only while modifications are allowed; Save also needs every tab valid, saves through the
		/// console and reports back to SaveExecuted. Default values fills the tabs with the defaults.
		/// </summary>
		private void CreateCommands()
		{
			SaveCommand = new SaveCommand(() => IsModificationsAllowed, () => ServerSettings, Validate, SaveExecuted, serviceCommands, () => IsDatabaseServiceRebootRequired);
			DefaultValuesCommand = new DefaultValuesCommand(() => IsModificationsAllowed, UpdateValues);
		}
	}
}
