/*
 * Supplies hardware ids and version text from a firmware stream when header fields are
 * unavailable.
 */
namespace Telvonex.Firmware.FirmwareInfo.Private
{
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    internal interface IJffsidParserService
    {
        Task<IList<HardwareId>> ExtractHardwareIdsAsync(Stream sourceStream);

        Task<string> ExtractVersionAsync(Stream sourceStream);
    }
}
