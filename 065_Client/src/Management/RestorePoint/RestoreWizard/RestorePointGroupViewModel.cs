namespace Client.Management.RestorePoint.RestoreWizard
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// Restore point group view model
    /// </summary>
    public class RestorePointGroupViewModel : Notifier, IFilterable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePointGroupViewModel"/> class.
        /// </summary>
        /// <param name="groupId">
        /// The group id.
        /// </param>
        /// <param name="description">
        /// The description.
        /// </param>
        /// <param name="timestamp">
        /// The timestamp.
        /// </param>
        /// <param name="restorePointGroupType">
        /// Type of the restore point group.
        /// </param>
        /// <param name="restorePoints">
        /// The restore points.
        /// </param>
        public RestorePointGroupViewModel(
            RestorePointGroupIdDto groupId,
            string description,
            DateTime timestamp,
            RestorePointGroupTypeDto restorePointGroupType,
            IEnumerable<RestorePointViewModel> restorePoints)
        {
            Description = description;
            // The timestamp is converted once here; all comparisons and display across the wizard
            // use this local value.
            LocalTimestamp = timestamp.ToLocalTime();
            GroupId = groupId;
            RestorePointGroupType = restorePointGroupType;
            RestorePoints = restorePoints;
        }

        public RestorePointGroupIdDto GroupId { get; private set; }

        public string Description { get; private set; }

        public DateTime LocalTimestamp { get; private set; }

        public RestorePointGroupTypeDto RestorePointGroupType { get; private set; }

        public IEnumerable<RestorePointViewModel> RestorePoints { get; private set; }

        /// <summary>
        /// True when at least one restore point in this group first appears in this group, rather
        /// than being carried over from an earlier one.
        /// </summary>
        public bool HasChanges()
        {
            // This compares GroupId objects with ==, which is reference equality unless
            // RestorePointGroupIdDto overloads the operator.
            return RestorePoints.Any(restorePoint => restorePoint.FirstGroupId == GroupId);
        }

        /// <summary>
        /// True when this group holds a restore point for the given device, compared with == on
        /// IdDto in the same way.
        /// </summary>
        public bool HasDevice(IdDto deviceId)
        {
            return RestorePoints.Any(point => point.Device.DeviceId == deviceId);
        }

        /// <summary>
        /// Gets the filterable objects.
        /// </summary>
        /// <returns>
        /// An array containing objects which can be used for filtering.
        /// </returns>
        public object[] GetFilterableObjects()
        {
            // The filter text uses the same "g" short date/time format as the displayed timestamp,
            // so the search matches what the user sees.
            return new object[] { LocalTimestamp.ToString("g", CultureInfo.CurrentCulture), Description };
        }
    }
}
