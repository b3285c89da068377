/*
 * Abstract base for log entries. Each field is kept in the inherited Get/Set property store, and
 * subclasses supply the group label. The model adds a local-time view of the timestamp, a list of
 * values for text filtering, a semicolon-joined string form, and an UpdateObject that copies
 * fields from another log model.
 */
namespace Client.Logs.Data
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using global::Client.Common;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    public abstract class LogModelBase : DatabaseModel, IFilterable
    {
        protected LogModelBase(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        public abstract string LogGroupType { get; }

        public DateTime Timestamp
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        public string ServerName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Computed on every read rather than stored, so setting Timestamp does not announce it;
        /// UpdateObject raises its change notification by hand. A timestamp of unspecified kind is
        /// treated as UTC by ToLocalTime.
        /// </summary>
        public DateTime LocalTimestamp => Timestamp.ToLocalTime();

        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Details
        {
            get => Get<string>();
            set => Set(value);
        }

        public string UserName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ComputerName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string WindowsUser
        {
            get => Get<string>();
            set => Set(value);
        }

        public virtual bool Acknowledged
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string Category
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ComponentName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <inheritdoc />
        public object[] GetFilterableObjects()
        {
            // The timestamp is formatted in the current culture, so the filter text depends on the
            // user's regional settings.
            return new object[]
            {
                LocalTimestamp.ToString(CultureInfo.CurrentCulture),
                Category,
                LogGroupType,
                Description,
                Details,
                WindowsUser,
                ComputerName,
                UserName,
                ServerName,
                ComponentName
            };
        }

        public override string ToString()
        {
            // Joins six fields; null fields appear as empty text between the semicolons.
            return string.Join(";", LocalTimestamp, Category, Description, UserName, ComputerName, WindowsUser);
        }

        /// <inheritdoc />
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            // Any argument that is not a LogModelBase, null included, throws here.
            if (!(model is LogModelBase other))
            {
                throw new ArgumentNullException("model");
            }

            // If the base update refuses, no log fields are copied.
            if (!base.UpdateObject(other, parameter))
            {
                return false;
            }

            // ServerName and ComponentName are not copied and keep their current values.
            Acknowledged = other.Acknowledged;
            Timestamp = other.Timestamp;
            Description = other.Description;
            Details = other.Details;
            Category = other.Category;
            ComputerName = other.ComputerName;
            UserName = other.UserName;
            WindowsUser = other.WindowsUser;
            // LocalTimestamp has no setter, so binding targets only see the new timestamp through
            // this explicit notification.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(LocalTimestamp)));
            return true;
        }
    }
}
