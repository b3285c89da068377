using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.ClientSwitch;

/// <summary>
/// Serialization for PreviousSessionData. PreviousSessionData contains chosen servers from the previous client session.
/// </summary>
public interface IPreviousSessionDataJsonSerializer
{
	/// <summary>
	/// Try to write the collection of servers to a file.
	/// </summary>
	/// <param name="previousSessionData">The PreviousSessionData</param>
	/// <param name="path">Path to the file</param>
	/// <returns>true if success</returns>
	bool TryWriteToFile(PreviousSessionData previousSessionData, out string path);

	/// <summary>
	/// Try to read collection of ServerData from a file.
	/// </summary>
	/// <param name="filePath">Path to the file</param>
	/// <param name="previousSessionData">Out: previousSessionData</param>
	/// <exception cref="DirectoryNotFoundException"> It's thrown when operating system error occurs e.g. path not found. </exception>
	/// <returns>Out: true if deserialization was success</returns>
	bool TryReadFromFile(string filePath, out PreviousSessionData previousSessionData);
}
