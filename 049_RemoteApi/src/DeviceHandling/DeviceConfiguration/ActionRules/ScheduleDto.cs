/*
 * Describes a schedule by Id, a display Name and a definition string that this class never parses.
 * Action rules point to a schedule through their ScheduleIds.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules
{
    [DataContract]
    public class ScheduleDto
    {
        public ScheduleDto(string id, string name, string scheduleDefinition)
        {
            Id = id;
            Name = name;
            ScheduleDefinition = scheduleDefinition;
        }

        [DataMember]
        public string Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string ScheduleDefinition { get; private set; }
    }
}
