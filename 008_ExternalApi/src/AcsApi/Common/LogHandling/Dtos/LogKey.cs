/*
 * Names log keys such as disk paths, directories and a date-time, each with a Description equal to
 * its member name.
 */
using System.ComponentModel;

namespace ExternalApi.AcsApi.Common.LogHandling.Dtos
{
    public enum LogKey
    {
        [Description("Name")]
        Name,
        [Description("DiskPath")]
        DiskPath,
        [Description("RecordingExportDirectory")]
        RecordingExportDirectory,
        [Description("DateTime")]
        DateTime,
        [Description("RecordingDirectoryPath")]
        RecordingDirectoryPath
    }
}
