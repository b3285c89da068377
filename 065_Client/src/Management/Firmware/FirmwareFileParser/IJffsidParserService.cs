using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Client.Management.Firmware.FirmwareFileParser
{
	/// <summary>
	/// Parses .jffsid content from a stream. Each method reads the stream, so the caller decides on
	/// rewinding or reopening it between calls.
	/// </summary>
	public interface IJffsidParserService
	{
		/// <summary>
		/// Extracts HardwareIds from .jffsid files
		/// </summary>
		/// <param name="sourceStream">The source stream.</param>
		/// <returns>The Hardware Id collection.</returns>
		Task<IList<HardwareId>> ExtractHardwareIdsAsync(Stream sourceStream);

		/// <summary>
		/// Extracts version from .jffsid files
		/// </summary>
		/// <param name="sourceStream">The source stream.</param>
		/// <returns>The version string.</returns>
		Task<string> ExtractVersionAsync(Stream sourceStream);
	}
}
