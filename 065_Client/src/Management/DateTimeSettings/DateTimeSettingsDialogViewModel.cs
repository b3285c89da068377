/*
 * Backs a dialog that edits a date and time settings DTO in place: the sync mode (server, NTP or
 * manual), time zone, DST flag, NTP server and manual date text. Most properties read and write
 * settingsDto directly and then notify every property. This keeps derived flags such as
 * IsTimeZoneSelectionEnabled and IsDstEnabled in step. Choosing a sync mode also resets the time
 * zone and DST, either to the server values or to the values the DTO held at construction.
 * OnLoaded starts a timer that advances the shown device and server clocks from their snapshots,
 * OnUnloaded stops it, and OnOk parses the manual date text back into the DTO.
 */
using Client.Common.UI.ValidationRules;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DateAndTime;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace Client.Management.DateTimeSettings
{
    public class DateTimeSettingsDialogViewModel : DialogViewModelBase
    {
        #region Constants

        /// <summary>
        /// Half a second between refreshes of the shown clocks.
        /// </summary>
        private static readonly TimeSpan ClockUpdateInterval = TimeSpan.FromSeconds(0.5);

        #endregion Constants

        #region Fields

        /// <summary>
        /// Fixed at construction: a clock is shown only when the DTO gave a value other than
        /// DateTime.MinValue.
        /// </summary>
        private readonly bool isDeviceDateTimeVisible;
        private readonly bool isServerDateTimeVisible;

        /// <summary>
        /// Snapshot of the DTO's time zone and DST at construction. These are restored when
        /// switching to manual mode, or to NTP with at most one device, even if the user changed
        /// them in another mode.
        /// </summary>
        private readonly TimeZoneInfo manualTimeZone;
        private readonly bool manualUsingDst;
 
        /// <summary>
        /// The property setters change this object directly; OnOk only adds the parsed manual date.
        /// </summary>
        private readonly DateTimeSettingsDto settingsDto;

        /// <summary>
        /// Created in OnLoaded only when at least one clock is visible, so it can still be null
        /// when unloading.
        /// </summary>
        private DispatcherTimer displayTimer;

        #endregion Fields

        #region Constructors

        public DateTimeSettingsDialogViewModel(DateTimeSettingsDto settingsDto)
        {
            Parameter.RequiresNotNull(settingsDto);
            this.settingsDto = settingsDto;

            // Held as text in the current culture so the validators can check what the user types;
            // OnOk parses it back with the same culture.
            ManualDateTime = settingsDto.ManualDateTime.ToString(CultureInfo.CurrentCulture);
            DeviceDateTime = settingsDto.DeviceDateTime;
            ServerDateTime = settingsDto.ServerDateTime;
            manualUsingDst = settingsDto.UseDst;
            manualTimeZone = settingsDto.TimeZone;
            isDeviceDateTimeVisible = settingsDto.DeviceDateTime != DateTime.MinValue;
            isServerDateTimeVisible = settingsDto.ServerDateTime != DateTime.MinValue;

            // Must run before TimeZoneItems is built, because it assigns TimeZones.
            InitTimeZones();

            // The CollectionContainer wraps the observable TimeZones, so zones that
            // SelectedTimeZone appends later reach the bound list.
            TimeZoneItems = new CompositeCollection
            {
                new CollectionContainer
                {
                    Collection = TimeZones
                }
            };

            // Each mode setter also applies that mode's time zone and DST. For example, a
            // server-synced DTO has its time zone replaced by ServerTimeZone here. Any mode other
            // than the three listed throws.
            switch (settingsDto.SynchronizationMode)
            {
            case SynchronizationModeDto.SyncWithServer:
                IsSyncWithServer = true;
                break;

            case SynchronizationModeDto.SyncWithNtp:
                IsSyncWithNtp = true;
                break;

            case SynchronizationModeDto.SetManually:
                IsSetManually = true;
                break;

            default:
                throw Asserter.FailException(
                    "Unknown SynchronizationMode: {0}", settingsDto.SynchronizationMode);
            }

            // The second expression pairs each rule set with a mode: the host name rule goes with
            // NTP sync, and the date rules go with manual setting.
            RegisterValidators(
                () => ManualNtpServer,
                () => IsSyncWithNtp,
                new HostNameValidation(Resources.ValidationRules_EnterValidHostnameOrIPAddress, false));

            // The manual date text must be non-empty, parse as a date, and also pass the boundary
            // rule.
            RegisterValidators(
                () => ManualDateTime,
                () => IsSetManually,
                new DateTimeValidation(
                    Resources.ValidationRules_EnterValidDateAndDateFormat, isEmptyStringAllowed: false),
                new DateTimeWithinTelvonexBoundariesValidation());
        }

        #endregion Constructors

        #region Properties

        // ***************** Properties - Reading from DTO *****************

        // - Device time -

        /// <summary>
        /// The device time chosen for the dialog must be kept unchanged and independent from
        /// <see cref="ManualDateTime"/>. Otherwise there could be a negative feedback loop where
        /// <see cref="DeviceDateTime"/> keeps overwriting the <see cref="ManualDateTime"/>
        /// continuously.
        /// </summary>
        public DateTime DeviceDateTime
        {
            get
            {
                return Property(() => DeviceDateTime);
            }
            private set
            {
                Property(() => DeviceDateTime, value);
            }
        }

        /// <summary>
        /// Collapsed when the DTO supplied no device time.
        /// </summary>
        public Visibility DeviceDateTimeVisibility
        {
            get
            {
                return isDeviceDateTimeVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility ServerDateTimeVisibility
        {
            get
            {
                return isServerDateTimeVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public ObservableCollection<TimeZoneInfo> TimeZones { get; private set; }

        public CompositeCollection TimeZoneItems { get; private set; }

        /// <summary>
        /// Typed as object so a binding can pass null or a TimeZoneInfo; any other type fails the
        /// assertion.
        /// </summary>
        public object SelectedTimeZone
        {
            get
            {
                return settingsDto.TimeZone;
            }

            set
            {
                if (value == null)
                {
                    // A cleared zone makes HasTimeZoneDst false, so DST is switched off below.
                    settingsDto.TimeZone = null;
                }
                else
                {
                    Asserter.Requires(
                        value is TimeZoneInfo,
                        "SelectedTimeZone must be either a time zone or sameAsServer.");
                    var newTimeZone = (TimeZoneInfo)value;
                    // The lookup matches by Id, so a zone equal to a listed one is replaced by the
                    // list's instance, which the selector can then find. A zone missing from the
                    // local system list, such as one reported by the server, is appended instead.
                    var displayTimeZone = TimeZones.FirstOrDefault(stz => stz.Id == newTimeZone.Id);
                    if (displayTimeZone != null)
                    {
                        newTimeZone = displayTimeZone;
                    }
                    else
                    {
                        TimeZones.Add(newTimeZone);
                    }

                    settingsDto.TimeZone = newTimeZone;
                }

                // Moving to a zone without exactly one active DST rule forces DST off; that setter
                // notifies as well.
                if (!HasTimeZoneDst())
                {
                    IsUsingDst = false;
                }

                // Every property is notified because IsDstEnabled, IsUsingDst and others are
                // derived from the DTO.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsTimeZoneSelectionEnabled
        {
            get
            {
                // With server sync the zone comes from the server values, so selection is editable
                // only in manual or NTP mode.
                return IsSetManually || IsSyncWithNtp;
            }
        }

        public bool IsDstEnabled
        {
            get
            {
                // For example, a DST zone in manual mode enables the checkbox, while the same zone
                // under server sync does not.
                return HasTimeZoneDst() && IsTimeZoneSelectionEnabled;
            }
        }

        public bool IsUsingDst
        {
            get
            {
                return settingsDto.UseDst;
            }

            set
            {
                settingsDto.UseDst = value;
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Setting false only raises notifications; the mode changes when another mode is set true,
        /// as with radio buttons. The zone is set before DST because the zone setter may reset DST
        /// to false.
        /// </summary>
        public bool IsSyncWithServer
        {
            get
            {
                return settingsDto.SynchronizationMode == SynchronizationModeDto.SyncWithServer;
            }

            set
            {
                if (value)
                {
                    settingsDto.SynchronizationMode = SynchronizationModeDto.SyncWithServer;
                    SelectedTimeZone = settingsDto.ServerTimeZone;
                    IsUsingDst = settingsDto.ServerUseDst;
                }

                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// The server time chosen for the dialog must be kept unchanged and independent from
        /// <see cref="ManualDateTime"/>. Otherwise there could be a negative feedback loop where
        /// <see cref="ServerDateTime"/> keeps overwriting the <see cref="ManualDateTime"/>
        /// continuously.
        /// </summary>
        public DateTime ServerDateTime
        {
            get
            {
                return Get<DateTime>();
            }

            private set
            {
                Set(value);
            }
        }

        public bool IsSyncWithNtp
        {
            get
            {
                return settingsDto.SynchronizationMode == SynchronizationModeDto.SyncWithNtp;
            }

            set
            {
                if (value)
                {
                    settingsDto.SynchronizationMode = SynchronizationModeDto.SyncWithNtp;
                    // With several devices the server's zone and DST are used, so three devices
                    // take ServerTimeZone. With one device the construction snapshot is restored.
                    if (settingsDto.Devices.Count() > 1)
                    {
                        SelectedTimeZone = settingsDto.ServerTimeZone;
                        IsUsingDst = settingsDto.ServerUseDst;
                    }
                    else
                    {
                        SelectedTimeZone = manualTimeZone;
                        IsUsingDst = manualUsingDst;
                    }
                }

                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Validated only in NTP mode; the host name rule is registered with false.
        /// </summary>
        public string ManualNtpServer
        {
            get
            {
                return settingsDto.ManualNtpServer;
            }

            set
            {
                settingsDto.ManualNtpServer = value;
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsSetManually
        {
            get
            {
                return settingsDto.SynchronizationMode == SynchronizationModeDto.SetManually;
            }

            set
            {
                if (value)
                {
                    settingsDto.SynchronizationMode = SynchronizationModeDto.SetManually;
                    // The zone is applied before DST, because the zone setter can reset DST to
                    // false.
                    SelectedTimeZone = manualTimeZone;
                    IsUsingDst = manualUsingDst;
                }

                NotifyAllPropertiesChanged();
            }
        }

        public string ManualDateTime
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// No timer is created when neither clock is shown.
        /// </summary>
        public override void OnLoaded()
        {
            if (!isDeviceDateTimeVisible && !isServerDateTimeVisible)
            {
                return;
            }

            // Each tick adds the total elapsed local time to the snapshots rather than adding one
            // interval, so late ticks do not pile up drift. For example, 1.5 s after load the
            // device shows its start time plus 1.5 s.
            var startValue = DateTime.Now;
            var startDeviceTime = DeviceDateTime;
            var startServerTime = ServerDateTime;

            // This DispatcherTimer constructor takes the callback and starts the timer at once.
            displayTimer = new DispatcherTimer(
                ClockUpdateInterval,
                DispatcherPriority.DataBind,
                (sender, args) =>
                {
                    var currentTimeSpan = DateTime.Now - startValue;

                    if (isDeviceDateTimeVisible)
                    {
                        DeviceDateTime = startDeviceTime.Add(currentTimeSpan);
                    }

                    if (isServerDateTimeVisible)
                    {
                        ServerDateTime = startServerTime.Add(currentTimeSpan);
                    }
                },
                Dispatcher.CurrentDispatcher);
        }

        public override void OnUnloaded()
        {
            // The timer is null when OnLoaded returned early.
            displayTimer?.Stop();
        }

        #endregion Public Methods

        #region Protected Methods

        protected override bool OnOk()
        {
            // Only manual mode writes a date back. DateTime.Parse throws on text it cannot read;
            // the manual-date validators check this same text.
            if (settingsDto.SynchronizationMode == SynchronizationModeDto.SetManually)
            {
                settingsDto.ManualDateTime = DateTime.Parse(
                    ManualDateTime,
                    CultureInfo.CurrentCulture,
                    DateTimeStyles.None);
            }

            return true;
        }

        #endregion Protected Methods

        #region Private Methods

        private void InitTimeZones()
        {
            // Zones are sorted by base UTC offset, then by display name with an ordinal
            // comparison, so two +01:00 zones are ordered by their DisplayName characters.
            var timeZonesList = TimeZoneInfo.GetSystemTimeZones().ToList();
            timeZonesList.Sort((left, right) =>
            {
                var sortByOffset = left.BaseUtcOffset.CompareTo(right.BaseUtcOffset);
                if (sortByOffset != 0)
                {
                    return sortByOffset;
                }

                return string.CompareOrdinal(left.DisplayName, right.DisplayName);
            });

            TimeZones = new ObservableCollection<TimeZoneInfo>(timeZonesList);
        }

        private bool HasTimeZoneDst()
        {
            // SelectedTimeZone returns the DTO's zone, so a null zone gives false.
            var timeZone = SelectedTimeZone as TimeZoneInfo;
            if (timeZone != null && timeZone.SupportsDaylightSavingTime)
            {
                // We have to handle timezones like Kamchatka which does not have any DST rules.
                var numberOfRulesActive = timeZone.GetAdjustmentRules()
                    .Count(rule => rule.DateStart < DateTime.Now && DateTime.Now < rule.DateEnd);

                // Only exactly one rule covering the current moment counts as DST. Zero rules (all
                // outdated) and more than one rule (ambiguous) both fall through to false after
                // logging.
                if (numberOfRulesActive == 1)
                {
                    return true;
                }

                if (numberOfRulesActive == 0)
                {
                    Log.Info("Only outdated DST rules.");
                }
                else
                {
                    Log.Warn("Detected ambiguous DST rules for time zone: " + timeZone.DisplayName);
                }
            }

            return false;
        }

        #endregion Private Methods
    }
}
