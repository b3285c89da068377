namespace Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules
{
    /// <summary>
    ///     A schedule.
    /// </summary>
    internal class Schedule
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Schedule" /> class.
        /// </summary>
        /// <param name="id">Id of the schedule.</param>
        /// <param name="name">Name of the schedule.</param>
        /// <param name="scheduleDefinition">Definition of the schedule.</param>
        public Schedule(string id, string name, string scheduleDefinition)
        {
            // Id, Name and ScheduleDefinition are written as text elements. Rule schedule id lists
            // use the same Schedule and Id element names as the schedule list.
            this.Id = id;
            this.Name = name;
            this.ScheduleDefinition = scheduleDefinition;
        }

        /// <summary>
        ///     Gets the Id of the Schedule.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        ///     Gets the name of the Schedule.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///     Gets the definition of the Schedule.
        /// </summary>
        public string ScheduleDefinition { get; private set; }
    }
}
