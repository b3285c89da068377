/*
 * Represents one alarm as a database-backed model whose values are read and written through the
 * base class's Get and Set. Timestamp, title, message, sender, type, key values, procedure,
 * recordings and acknowledgement are stored, while LocalTimestamp, UITitle and Description are
 * recomputed on every read, the last two through AlarmTranslator. ToString and
 * GetFilterableObjects build text from these derived values for display and filtering.
 * UpdateObject copies the stored values from another AlarmModel once the base update accepts it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Recording.Recordings;
using WindowsClientApi.Common.AlarmHandling;
using Client.Application.Alarms.Private.Data;

namespace Client.Application.Alarms
{
    public class AlarmModel : DatabaseModel, IFilterable
    {
        public AlarmModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        public DateTime Timestamp
        {
            get { return Get<DateTime>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Uses DateTime.ToLocalTime on the stored Timestamp, so a Utc or Unspecified value is
        /// shifted into the machine's zone and a Local value comes back unchanged.
        /// </summary>
        public DateTime LocalTimestamp
        {
            get
            {
                return Timestamp.ToLocalTime();
            }
        }

        public string Title
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string UITitle
        {
            get
            {
                return AlarmTranslator.TranslateToTitleString(this);
            }
        }

        public string Message
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Sender
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Description
        {
            get
            {
                return AlarmTranslator.TranslateToDescriptionString(this);
            }
        }

        public RecordingsList Recordings
        {
            get { return Get<RecordingsList>(); }
            set { Set(value); }
        }

        public AlarmType AlarmType
        {
            get { return Get<AlarmType>(); }
            set { Set(value); }
        }

        public IList<AlarmKeyValue> AlarmKeyValues
        {
            get { return Get<IList<AlarmKeyValue>>(); }
            set { Set(value); }
        }

        public AlarmProcedure AlarmProcedure
        {
            get { return Get<AlarmProcedure>(); }
            set { Set(value); }
        }

        public bool Acknowledged
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Produces text such as "&lt;local time&gt;;&lt;title&gt;;&lt;description&gt;", with
        /// string.Join formatting the timestamp in the current culture.
        /// </summary>
        public override string ToString()
        {
            return string.Join(";", new object[] { LocalTimestamp, UITitle, Description });
        }

        /// <summary>
        /// Returns four strings for the filter to match against: the local timestamp in the current
        /// culture, Description, UITitle and Sender, so Message and Title are not searched
        /// directly.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { LocalTimestamp.ToString(CultureInfo.CurrentCulture), Description, UITitle, Sender };
        }

        /// <summary>
        /// Copies another alarm's values into this one and returns true only when the base update
        /// succeeded; otherwise nothing here is changed and false is returned.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var other = model as AlarmModel;
            // A null model and a model of another type both end up here, and both raise
            // ArgumentNullException.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            if (base.UpdateObject(other, parameter))
            {
                Acknowledged = other.Acknowledged;
                // Key values, procedure and recordings are cloned so this model does not share
                // those mutable objects with other; a null procedure stays null.
                AlarmKeyValues = other.AlarmKeyValues.Select(keyValue => keyValue.Clone() as AlarmKeyValue).ToList();
                AlarmProcedure = other.AlarmProcedure?.Clone() as AlarmProcedure;
                AlarmType = other.AlarmType;
                Timestamp = other.Timestamp;
                Message = other.Message;
                Sender = other.Sender;
                Recordings = other.Recordings.Clone() as RecordingsList;
                Title = other.Title;
                return true;
            }

            return false;
        }
    }
}
