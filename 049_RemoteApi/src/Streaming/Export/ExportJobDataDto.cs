namespace WindowsClientApi.Streaming.Export
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;
    using WindowsClientApi.Common.LongRunning;

    [DataContract]
    public class ExportJobDataDto : Dto
    {
        /// <summary>
        /// Result has a public setter and may be replaced after construction.
        /// </summary>
        public ExportJobDataDto(DetailedChildJobResult result)
        {
            this.Result = result;
        }

        /// <summary>
        /// Exported file /filenames and any exceptions for the child jobs belonging to this export job
        /// </summary>
        [DataMember]
        public DetailedChildJobResult Result { get; set; }
    }
}
