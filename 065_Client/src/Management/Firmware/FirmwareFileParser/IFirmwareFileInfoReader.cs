using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Client.Management.Firmware.FirmwareFileParser
{
	/// <summary>
	/// Reads metadata from a firmware file given by its path, and can be cancelled.
	/// </summary>
	public interface IFirmwareFileInfoReader
	{
		/// <summary>
		/// Tries to extract firmware meta data description based on given file as a stream.
		/// </summary>
		/// <param name="path">The path to the firmware file.</param>
		/// <param name="ct">Cancellation.</param>
		/// <returns>Firmware file info.</returns>
		Task<FirmwareFileInfo> GetFirmwareFileInfoAsync(string path, CancellationToken ct);
	}
}
