/*
 * Wraps a ScheduledExportConfigurationResult. The parameterless constructor leaves Result at its
 * default value, and the other sets it.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;

    [DataContract]
    public class ScheduledExportConfigurationResultDto : Dto
    {
        [DataMember]
        public ScheduledExportConfigurationResult Result { get; set; }

        public ScheduledExportConfigurationResultDto()
        {
        }

        public ScheduledExportConfigurationResultDto(ScheduledExportConfigurationResult result)
        {
            Result = result;
        }
    }
}
