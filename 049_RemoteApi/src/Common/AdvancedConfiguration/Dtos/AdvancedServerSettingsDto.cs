using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.AdvancedConfiguration.Dtos
{
    /// <summary>
    /// Dto class containing advanced server settings
    /// </summary>
    [DataContract]
    public class AdvancedServerSettingsDto : Dto
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wallclockDriftChangeTolerance">The wallclock drift tolerance</param>
        public AdvancedServerSettingsDto(int wallclockDriftChangeTolerance)
        {
            // This constructor calls the parameterless base constructor, so no server id is passed
            // to the base.
            WallclockDriftChangeTolerance = wallclockDriftChangeTolerance;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serverId">The server id</param>
        /// <param name="wallclockDriftChangeTolerance">The wallclock drift tolerance</param>
        public AdvancedServerSettingsDto(Guid serverId, int wallclockDriftChangeTolerance) : base(serverId)
        {
            // The server id goes to the base Dto and the tolerance is stored here. The value is
            // not range-checked, so zero or negative values pass through.
            WallclockDriftChangeTolerance = wallclockDriftChangeTolerance;
        }
        
        /// <summary>
        /// Used by the data contract serializer. It leaves the tolerance at zero until the data
        /// member is filled in.
        /// </summary>
        private AdvancedServerSettingsDto() {}

        /// <summary>
        /// The permitted accepted jump between SystemTime and ReferenceTime.
        /// </summary>
        [DataMember]
        public int WallclockDriftChangeTolerance { get; private set; }
    }
}
