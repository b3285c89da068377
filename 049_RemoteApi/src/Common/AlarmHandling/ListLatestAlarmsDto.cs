namespace WindowsClientApi.Common.AlarmHandling
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for retrieving latest alarms
    /// </summary>
    public class ListLatestAlarmsDto : Dto
    {
        /// <summary>
        /// Initialize new instance of <see cref="ListLatestAlarmsDto"/> with the following parameters.
        /// </summary>
        /// <param name="serverId">Server identity representing the server the alarms will retrieved from.</param>
        /// <param name="numberOfAlarmsDto">The number of alarms to retrieve</param>
        public ListLatestAlarmsDto(Guid serverId, int numberOfAlarmsDto): base(serverId)
        {
            // The number is stored unchecked, so zero or a negative value passes through.
            NumberOfAlarmsDto = numberOfAlarmsDto;
        }

        /// <summary>
        /// The number of alarms that should be returned.
        /// </summary>
        [DataMember]
        public int NumberOfAlarmsDto { get; set; }
    }
}
