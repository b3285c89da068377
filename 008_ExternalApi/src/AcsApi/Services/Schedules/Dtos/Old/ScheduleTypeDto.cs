using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos.Old
{
    /// <summary>
    /// This enumeration determines the type of schedule.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter), typeof(DefaultNamingStrategy), new object[] { }, false)]
    public enum ScheduleTypeDto
    {
        /// <summary>
        /// The type of schedule is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// A schedule where all agenda entries are disabled. Config applications are expected to use this type when
        /// restricting the agendas or entires allowed to be selected in the GUI.
        /// </summary>
        Never,

        /// <summary>
        /// A schedule where all agenda entries are enabled. Config applications are expected to use this type when
        /// restricting the agendas or entires allowed to be selected in the GUI.
        /// </summary>
        Always,

        /// <summary>
        /// The schedule is of type custom, which should not be exposed to openapi clients.
        /// </summary>
        Custom,

        /// <summary>
        /// The schedule is of type internal to ACS server. Typically used to protect server internal implementations.
        /// </summary>
        ServerInternal,

        /// <summary>
        /// The schedule is of type overridden, which should not be exposed to openapi clients.
        /// </summary>
        Override
    }
}
