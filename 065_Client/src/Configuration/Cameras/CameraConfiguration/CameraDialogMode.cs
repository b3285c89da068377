namespace Client.Configuration.Cameras.CameraConfiguration
{
	/// <summary>
	/// An enumerable for the confirmation dialogs mode.
	/// </summary>
	public enum CameraDialogMode
	{
		/// <summary>
		/// Add is value 0, so an unset field means Add.
		/// </summary>
		Add,
		Edit,
	}
}
