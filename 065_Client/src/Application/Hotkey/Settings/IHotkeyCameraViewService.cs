namespace Client.Application.Hotkey.Settings;

/// <summary>
///     Responsible for handling changes in camera view model and communicating with external services
/// </summary>
public interface IHotkeyCameraViewService
{
	/// <summary>
	///     Start listen for camera or view changes, updates external services with hotkeys for view/camera change.
	/// </summary>
	void Start();

	/// <summary>
	///     Stop listen for camera or view changes, remove hotkeys from external services
	/// </summary>
	void Stop();
}
