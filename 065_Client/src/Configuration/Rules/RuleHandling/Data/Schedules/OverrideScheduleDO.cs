/*
 * Represents one day on which a schedule is overridden by its own list of daily timeslots.
 * IsActiveAt tells whether the override applies to a given day. Clone copies the override with
 * fresh timeslot objects, so a copied schedule can be edited without touching the source.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Schedules
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Servers;

    using Client.Common;
    using Client.Properties;
    using CA.Core.Text.FormattingTools;

    public class OverrideScheduleDO : DbDo, ICloneable
    {
        public static readonly DependencyProperty ActiveDateProperty = DependencyProperty.Register("ActiveDate", typeof(DateTime), typeof(OverrideScheduleDO), null);
        public static readonly DependencyProperty TimeslotsProperty = DependencyProperty.Register("Timeslots", typeof(ObservableCollection<TimeslotDailyDO>), typeof(OverrideScheduleDO));


        public OverrideScheduleDO(int? id, int? version, ServerId serverId) :base(id, version, serverId)
        {
            // Every instance starts with an empty collection, so callers can add timeslots without
            // a null check; the public setter may still replace it.
            this.Timeslots = new ObservableCollection<TimeslotDailyDO>();
        }

        public DateTime ActiveDate
        {
            get
            {
                return (DateTime)this.GetValue(ActiveDateProperty);
            }
            set
            {
                this.SetValue(ActiveDateProperty, value);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Needed when setting it in the AcsDtoDOConverter")]
        public ObservableCollection<TimeslotDailyDO> Timeslots
        {
            get
            {
                return (ObservableCollection<TimeslotDailyDO>)this.GetValue(TimeslotsProperty);
            }
            set
            {
                this.SetValue(TimeslotsProperty, value);
            }
        }

        /// <summary>
        /// Performs a deep copy of the override schedule.
        /// </summary>
        public object Clone()
        {
            var result = new OverrideScheduleDO(this.Id, this.Version, this.ServerId);

            result.ActiveDate = ActiveDate;
            // Each timeslot is cloned, so the copy and the source share no timeslot objects.
            foreach (var timeslot in this.Timeslots)
            {
                result.Timeslots.Add((TimeslotDailyDO)timeslot.Clone());
            }

            return result;
        }

        public bool IsActiveAt(DateTime date)
        {
            // Only the calendar day is compared, so an ActiveDate at 08:00 and a date at 23:59 on
            // the same day match, while any time on the next day does not.
            if (this.ActiveDate.Date == date.Date)
            {
                return true;
            }
            return false;
        }

    }
}
