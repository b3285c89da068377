using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>Transfer Object keeping information about a ManualRecording trigger </summary>
    [DataContract]
    public class ManualRecordingTriggerDto : TriggerDto
    {
        /// <summary> Creates a new instance of <see cref="ManualRecordingTriggerDto"/> </summary>
        /// <param name="id">Id of the trigger. Null if not yet added to the database.</param>
        /// <param name="version">Version of the trigger. Null if not yet added to the database.</param>
        public ManualRecordingTriggerDto(int? id, int? version) : base(id, version, TriggerType.ManualRecording)
        {
        }
    }
}
