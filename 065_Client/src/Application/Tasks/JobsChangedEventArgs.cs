namespace Client.Application.Tasks
{
    using System;
    using System.Collections.Generic;

    using WindowsClientApi.Common;
    using WindowsClientApi.Common.LongRunning;

    /// <summary>
    /// JobsChangedEventArgs.
    /// </summary>
    public class JobsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobsChangedEventArgs"/> class.
        /// </summary>
        /// <param name="jobs">Jobs.</param>
        /// <param name="modification">Modification.</param>
        public JobsChangedEventArgs(IEnumerable<ServerJobDto> jobs, DatabaseModification modification)
        {
            // Both values are stored as given; no copy of jobs is taken and null is not checked.
            this.Jobs = jobs;
            // The modification kind applies to all the jobs in this event.
            this.Modification = modification;
        }

        /// <summary>
        /// Gets Jobs.
        /// </summary>
        public IEnumerable<ServerJobDto> Jobs { get; private set; }

        /// <summary>
        /// Gets Modification.
        /// </summary>
        public DatabaseModification Modification { get; private set; }
    }
}
