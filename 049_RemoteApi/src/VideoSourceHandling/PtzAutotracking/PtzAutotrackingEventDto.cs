namespace WindowsClientApi.VideoSourceHandling.PtzAutotracking
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// An autotracking event of a PTZ camera (the client hands it on as it arrives).
    /// </summary>
    [DataContract]
    public class PtzAutotrackingEventDto : Dto
    {
        /// <summary>
        /// The objects the camera sees at the time of the event.
        /// </summary>
        [DataMember]
        public IList<AutotrackingObject> Objects { get; set; }

        /// <summary>
        /// The camera's autotracking zones.
        /// </summary>
        [DataMember]
        public IList<AutotrackingZone> Zones { get; set; }
    }
}
