namespace WindowsClientApi.Common.AdvancedConfiguration.Dtos
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for advanced service configuration
    /// </summary>
    [DataContract]
    public class AdvancedServiceSettingsDto : Dto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedServiceSettingsDto"/> class.
        /// </summary>
        /// <param name="wallclockDriftChangeTolerance"><see cref="WallclockDriftChangeTolerance"/></param>
        public AdvancedServiceSettingsDto(int wallclockDriftChangeTolerance) : base() => WallclockDriftChangeTolerance = wallclockDriftChangeTolerance;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedServiceSettingsDto"/> class.
        /// </summary>
        /// <param name="wallclockDriftChangeTolerance"><see cref="WallclockDriftChangeTolerance"/></param>
        public AdvancedServiceSettingsDto(Guid serverId, int wallclockDriftChangeTolerance) : base(serverId) => WallclockDriftChangeTolerance = wallclockDriftChangeTolerance;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedServiceSettingsDto"/> class.
        /// </summary>
        private AdvancedServiceSettingsDto() : base() { }

        /// <summary>
        /// Gets the maximum wall-clock drift change tolerance in milliseconds
        /// </summary>
        [DataMember]
        public int WallclockDriftChangeTolerance { get; private set; }
    }
}
