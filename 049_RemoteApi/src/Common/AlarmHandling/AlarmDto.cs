#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Services.RuleHandling.Triggers;

#endregion

namespace WindowsClientApi.Common.AlarmHandling
{
    /// <summary>
    /// Defines an alarm over the wire
    /// </summary>
    [DataContract]
    public class AlarmDto : LogDto
    {
        /// <summary>
        /// The data members are private fields, so the wire names are the field names, not the
        /// property names. Renaming a field changes the contract, and a peer that still sends the
        /// old name leaves the new field at its default.
        /// </summary>
        [DataMember]
        private DateTime timestamp;

        [DataMember]
        private TriggerType triggerType;

        [DataMember]
        private string title;

        [DataMember]
        private string description;

        [DataMember]
        private AlarmType alarmType;

        [DataMember]
        private string ruleName;

        /// <summary>
        /// Defaults to 0 when never set; nothing here ties it to RuleName.
        /// </summary>
        [DataMember]
        private int ruleId;

        /// <summary>
        /// No constructor creates this list or the other lists, so they stay null until set;
        /// receivers must allow null as well as empty.
        /// </summary>
        [DataMember]
        private IList<int> sequenceIds;

        /// <summary>
        /// Exposed as KeyValues but sent on the wire as alarmKeyValues.
        /// </summary>
        [DataMember]
        private IList<AlarmKeyValueDto> alarmKeyValues;

        /// <summary>
        /// May be null; nothing here requires an alarm to carry a procedure.
        /// </summary>
        [DataMember]
        private AlarmProcedureDto alarmProcedure;

        /// <summary>
        /// False unless set, so an alarm starts out unacknowledged.
        /// </summary>
        [DataMember]
        private bool acknowledged;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmDto"/> class with additional parameter serverId.
        /// </summary>		
        /// <param name="serverId">
        /// The server that this information was created by or should be apllied to.
        /// </param>
        /// <param name="id">
        /// The ID, which could be set by local component or provided by database component.
        /// </param>
        /// <param name="version">
        /// Version parameter for optimistic concurrency
        /// </param>
        public AlarmDto(Guid serverId, int? id, int? version)
            : base(serverId, id, version)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmDto"/> class.
        /// </summary>		
        /// <param name="id">
        /// The ID, which could be set by local component or provided by database component.
        /// </param>
        /// <param name="version">
        /// Version parameter for optimistic concurrency
        /// </param>
        public AlarmDto(int? id, int? version)
            : base(id, version)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AlarmDto class
        /// </summary>
        private AlarmDto()
        {
        }

        /// <summary>
        /// Defines the alarm generation timestamp
        /// </summary>
        public override DateTime Timestamp
        {
            // DataContractSerializer sends the DateTime with its Kind, so local and UTC values
            // stay distinct; this class does not normalize them.
            get
            {
                return timestamp;
            }

            set
            {
                timestamp = value;
            }
        }

        /// <summary>
        /// Defines the type of the trigger generating this alarm
        /// </summary>
        public TriggerType TriggerType
        {
            get
            {
                return triggerType;
            }

            set
            {
                triggerType = value;
            }
        }

        /// <summary>
        /// Gets or sets the title
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the rule that generated this alarm
        /// </summary>
        public string RuleName
        {
            get
            {
                return ruleName;
            }

            set
            {
                ruleName = value;
            }
        }

        /// <summary>
        /// Gets or sets the rule id.
        /// </summary>
        public int RuleId
        {
            get
            {
                return ruleId;
            }

            set
            {
                ruleId = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the alarm.
        /// </summary>
        public AlarmType AlarmType
        {
            get
            {
                return alarmType;
            }

            set
            {
                alarmType = value;
            }
        }

        /// <summary>
        /// Gets or sets a list of sequence ids.
        /// </summary>
        public IList<int> SequenceIds
        {
            get
            {
                return sequenceIds;
            }

            set
            {
                sequenceIds = value;
            }
        }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public override string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Gets or sets the alarm key values
        /// </summary>
        public IList<AlarmKeyValueDto> KeyValues
        {
            get
            {
                return alarmKeyValues;
            }

            // The setter stores the caller's list itself, so later changes to that list show in
            // this alarm.
            set
            {
                alarmKeyValues = value;
            }
        }

        /// <summary>
        /// Gets or sets the alarm procedure that this alarm should run when its triggered.
        /// </summary>
        public AlarmProcedureDto AlarmProcedure
        {
            get
            {
                return alarmProcedure;
            }

            set
            {
                alarmProcedure = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the alarm has  been acknowledged
        /// </summary>
        /// <summary>
        /// The database ids of the cameras the alarm names (on the alarm's server).
        /// </summary>
        [DataMember]
        public IList<int> CameraIds { get; set; }

        public bool Acknowledged
        {
            get
            {
                return acknowledged;
            }

            set
            {
                acknowledged = value;
            }
        }
    }
}
