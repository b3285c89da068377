/*
 * Holds a rule action that raises an alarm: title, description, notification duration in seconds
 * and an optional alarm procedure, each stored by key through the base class's Get/Set.
 * Description picks one of two resource templates depending on whether a procedure is attached.
 * Clone and Copy duplicate the action, either keeping or dropping its storage Id and Version.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Properties;
using System;
using Client.Application.Alarms;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    using WindowsClientApi.Services.RuleHandling.Actions;
    using System.Globalization;

    /// <summary>
    /// Represents the data structure for the alarm action.
    /// </summary>
    public class AlarmActionModel : ActionModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmActionModel"/> class.
        /// </summary>
        /// <param name="id">The Id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        public AlarmActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.Alarm)
        {
            // New actions start with a ten-second notification, written through Set so it sits in
            // the same keyed storage as the other properties.
            NotificationDuration = 10;
        }

        /// <summary>
        /// Gets or sets the alarm title.
        /// </summary>
        public string Title
        {
            get => Get<string>("Title");
            set => Set(value, "Title");
        }

        /// <summary>
        /// Gets or sets the alarm description.
        /// </summary>
        public string AlarmDescription
        {
            get => Get<string>("AlarmDescription");
            set => Set(value, "AlarmDescription");
        }

        /// <summary>
        /// Gets or sets the alarm notification duration in seconds.
        /// </summary>
        public int NotificationDuration
        {
            get => Get<int>("NotificationDuration");
            set => Set(value, "NotificationDuration");
        }

        /// <summary>
        /// Optional alarm procedure; null means none, which Description, Clone and Copy all test
        /// for.
        /// </summary>
        public AlarmProcedure AlarmProcedure
        {
            get => Get<AlarmProcedure>("AlarmProcedure");
            set => Set(value, "AlarmProcedure");
        }

        /// <summary>
        /// Id of the procedure this action's procedure was copied from; only Copy sets it, and it
        /// stays null when no procedure was attached.
        /// </summary>
        public int? CopiedAlarmProcedureId
        {
            get => Get<int?>("CopiedAlarmProcedureId");
            set => Set(value, "CopiedAlarmProcedureId");
        }

        /// <inheritdoc />
        public override string Description
        {
            get
            {
                var description = new System.Text.StringBuilder();

                // The title fills the template in both cases; only the template changes when a
                // procedure is attached, and AlarmDescription is not part of this text.
                if (AlarmProcedure != null)
                {
                    description.Append(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.AlarmActionDO_Description_WithAlarmProcedure,
                        this.Title));
                }
                else
                {
                    description.Append(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.AlarmActionDO_Description,
                        this.Title));
                }
            
                return description.ToString();
            }
        }

        /// <inheritdoc />
        public override bool IsValid => true;

        /// <inheritdoc />
        public override object Clone()
        {
            // Keeps Id and Version so the result stands for the same stored action; the procedure
            // is assigned after the initializer so a null one is never dereferenced.
            var model = new AlarmActionModel(Id, Version, ServerId)
            {
                Title = Title,
                AlarmDescription = AlarmDescription,
                NotificationDuration = NotificationDuration,
                AlarmProcedure = null,
            };

            if (this.AlarmProcedure != null)
            {
                // The procedure is cloned rather than shared, so edits to the result's procedure
                // leave the original's untouched.
                model.AlarmProcedure = (AlarmProcedure) this.AlarmProcedure.Clone();
            }

            return model;
        }

        /// <inheritdoc />
        public override object Copy()
        {
            // Null Id and Version give a new, unsaved action on the same server with the same
            // settings.
            var model = new AlarmActionModel(null, null, this.ServerId)
            {
                Title = this.Title,
                AlarmDescription = this.AlarmDescription,
                NotificationDuration = this.NotificationDuration,
                AlarmProcedure = null,
            };

            if (AlarmProcedure != null)
            {
                model.AlarmProcedure = (AlarmProcedure) AlarmProcedure.Copy();
                // Keeps the source procedure's Id alongside the copy, so the link to the procedure
                // it came from is not lost.
                model.CopiedAlarmProcedureId = AlarmProcedure.Id;
            }

            return model;
        }
    }
}
