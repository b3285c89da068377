using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Alarms;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// Represents a rule action that raises an alarm.
    /// </summary>
    public class AlarmActionDO : ActionDO
    {
        /// <summary>
        /// Gets or sets the alarm title.
        /// </summary>
        public string Title
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (string)GetValue(TitleProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the alarm description.
        /// </summary>
        public string AlarmDescription
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (string)GetValue(AlarmDescriptionProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(AlarmDescriptionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the alarm procedure.
        /// </summary>
        public AlarmProcedureDO AlarmProcedure
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (AlarmProcedureDO)GetValue(AlarmProcedureProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(AlarmProcedureProperty, value); }
        }

        /// <summary>
        /// Gets the description of the rule.
        /// </summary>
        public override string Description
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get
            {
                var s = new StringBuilder();
                // Only the resource template differs when a procedure is present. Title is the
                // sole format argument either way, so neither the procedure's file name nor
                // AlarmDescription ever appears in this text.
                if (AlarmProcedure != null)
                {   
                    s.Append(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.AlarmActionDO_Description_WithAlarmProcedure, Title));
                }
                else
                {
                    s.Append(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.AlarmActionDO_Description, Title));
                }
                return s.ToString();
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We are not interested in validating the arguments of this method, we only care of overwritting the default behaviour of Clone.")]
        public override object Clone()
        {
            // The copy keeps Id, Version and ServerId, so it still refers to the same stored
            // action. AlarmProcedure starts null here and is filled below, so the copy gets its
            // own procedure object rather than sharing the original's, and edits to one do not
            // show in the other.
            var alarmActionDO = new AlarmActionDO(Id, Version, ServerId) { Title = Title, AlarmDescription = AlarmDescription, AlarmProcedure = null };

            // An alarm without a procedure stays without one in the copy; null is never cloned.
            if (AlarmProcedure != null)
            {
                alarmActionDO.AlarmProcedure = (AlarmProcedureDO)AlarmProcedure.Clone();
            }

            return alarmActionDO;
        }

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmActionDO"/> class.
        /// </summary>
        /// <param name="id">The id of the alarm action.</param>
        /// <param name="version">The version of the alarm action.</param>
        /// <param name="serverId">The id of the server that the alarm action is located.</param>
        public AlarmActionDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.Alarm)
        {
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="Title"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(AlarmActionDO));

        /// <summary>
        /// Identifies the <see cref="AlarmDescription"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AlarmDescriptionProperty =
            DependencyProperty.Register("AlarmDescription", typeof(string), typeof(AlarmActionDO));

        /// <summary>
        /// Identifies the <see cref="AlarmProcedure"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AlarmProcedureProperty =
            DependencyProperty.Register("AlarmProcedure", typeof(AlarmProcedureDO), typeof(AlarmActionDO));

        #endregion
    }
}
