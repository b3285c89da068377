namespace Client.Logs.Data
{
    using System.Collections.Generic;

    using global::Client.Application.Alarms;
    using global::Client.Common;
    using global::Client.Properties;

    using Telvonex.ClientCommunication.Servers;

    using WindowsClientApi.Common.AlarmHandling;

    /// <summary>
    /// The alarm log model.
    /// </summary>
    public class AlarmLogModel : LogModelBase
    {
        /// <summary>
        /// CameraIds starts as an empty list, so it is never null before a converter or an update
        /// assigns one.
        /// </summary>
        public AlarmLogModel(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            CameraIds = new List<CameraId>();
        }

        /// <inheritdoc />
        public override string LogGroupType => Resources.AlarmLogModel_LogGroupType;

        /// <summary>
        /// The original alarm title.
        /// </summary>
        public string OriginalTitle
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// List of ids of cameras associated with the alarm.
        /// </summary>
        public IReadOnlyList<CameraId> CameraIds
        {
            get => Get<IReadOnlyList<CameraId>>();
            set => Set(value);
        }

        /// <summary>
        /// Type of the alarm.
        /// </summary>
        public AlarmType AlarmType
        {
            get => Get<AlarmType>();
            set => Set(value);
        }

        /// <summary>
        /// Alarm procedure that was connected to the alarm.
        /// </summary>
        public AlarmProcedure AlarmProcedure
        {
            get => Get<AlarmProcedure>();
            set => Set(value);
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            if (!(model is AlarmLogModel other))
            {
                throw new System.ArgumentNullException("model");
            }

            // When the base rejects the update, no alarm fields are copied.
            if (!base.UpdateObject(other, parameter))
            {
                return false;
            }

            // The procedure is cloned so later changes to the source model do not reach this one,
            // and a null procedure stays null. CameraIds below shares the source list reference
            // instead.
            AlarmProcedure = other.AlarmProcedure?.Clone() as AlarmProcedure;
            AlarmType = other.AlarmType;
            CameraIds = other.CameraIds;
            OriginalTitle = other.OriginalTitle;

            return true;
        }
    }
}
