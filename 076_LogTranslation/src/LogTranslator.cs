/*
 * Turns log entries, each identified by a detailed log type plus a dictionary of raw key values,
 * into localized description text, and finds which log, alarm, system event, job and category
 * types match a free-text filter. The constructor builds five lookup tables once. The alarm,
 * system event and job tables are built first, because the main description table receives them,
 * and its job entries capture the job table in callbacks that replace a raw job number with that
 * job's own translated sentence. ToDescription picks a template by log type and hands it the keys.
 * The Find methods search template texts with numbered placeholders blanked out and return the
 * matching enum values. Lookup failures are logged and answered with a generic unknown text,
 * except in ToCategory, which throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using CA.Core.Properties;
using JetBrains.Annotations;
using LogTranslation.Private;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace LogTranslation
{
    [SingleInstance]
    public partial class LogTranslator : ILogTranslator
    {
        /// <summary>
        /// Shared fallback text for absent values. GetKeyValue returns it for a missing or null
        /// key, the Unknown category displays it, and GetDiskAccessDeniedTranslation treats a disk
        /// id equal to it the same as no disk id. Changing this one constant changes all three
        /// behaviours together.
        /// </summary>
        private const string DefaultValue = "-";
        /// <summary>
        /// Alarm type texts, built from the injected key translators. FindAlarmTypes searches this
        /// table, GetAlarmTypeTranslation reads it, and the same instance is handed to
        /// AddDescriptions, so a change here is seen through both paths.
        /// </summary>
        private readonly IReadOnlyDictionary<AlarmType, LogValue> alarmTypeDescriptions;
        /// <summary>
        /// System event texts keyed by trigger. FindSystemEventTriggers searches it and
        /// GetSystemEventTriggerTranslation reads it. Its DiskAccessDenied entry is built from a
        /// function instead of a fixed template, which sets it apart from the other five entries.
        /// </summary>
        private readonly IReadOnlyDictionary<SystemEventTrigger, LogValue> systemEventDescriptions;
        /// <summary>
        /// Master table that ToDescription and FindDetailedLogTypes read. It is filled once by
        /// AddDescriptions. A DetailedLogType with no entry here is reported as unknown and never
        /// shows up in a search.
        /// </summary>
        private readonly IReadOnlyDictionary<DetailedLogType, LogValue> descriptions;
        /// <summary>
        /// Category names are plain strings rather than LogValue objects, so they carry no
        /// placeholders and no key translations. The table has exactly three entries, and
        /// ToCategory throws for any other category value.
        /// </summary>
        private readonly IReadOnlyDictionary<LogCategoryType, string> categories;
        /// <summary>
        /// Job type texts. The six job state entries in the master table close over this same
        /// dictionary, so a job number inside a job log entry is rendered with the text stored
        /// here.
        /// </summary>
        private readonly IReadOnlyDictionary<JobType, LogValue> jobTypes;

        /// <summary>
        /// Builds every table once. logKeyTranslators is marked NotNull and is handed to two
        /// builders, so a null sequence breaks construction and no table is built.
        /// </summary>
        public LogTranslator([NotNull] IEnumerable<ILogKeyTranslator> logKeyTranslators)
        {
            this.alarmTypeDescriptions = AddAlarmTypeDescriptions(logKeyTranslators);
            this.systemEventDescriptions = AddSystemEventDescriptions();
            this.categories = AddCategories();
            this.jobTypes = AddJobTypes();

            // This step must come last. AddDescriptions receives the three tables as arguments,
            // and the job lambdas capture the value passed in. If this call ran before the earlier
            // assignments, it would receive null, and the failure would only surface later as a
            // NullReferenceException when a job entry is rendered.
            this.descriptions = AddDescriptions(systemEventDescriptions, alarmTypeDescriptions, jobTypes, logKeyTranslators);
        }

        /// <summary>
        /// Renders one entry. keys holds the raw values stored with the log row, and
        /// detailedLogType selects the template. Any type without an entry is logged as an error
        /// and answered with the generic unknown text instead of an exception, so a list of logs
        /// still gets a row for it.
        /// </summary>
        public string ToDescription(IDictionary<LogKey, string> keys, DetailedLogType detailedLogType)
        {
            if (this.descriptions.TryGetValue(detailedLogType, out var logValue))
            {
                // The whole key dictionary is passed on, not just the keys this template names.
                // Key translation callbacks inside the value, such as the job ones, need it to
                // render their nested template from the same entry.
                return logValue.ToDescription(keys);
            }

            Log.Error("Unknown log type: {0}", detailedLogType);
            return Properties.Resources.Unknown;
        }

        /// <summary>
        /// Returns each alarm type whose text, with {n} placeholders blanked, contains the filter,
        /// ignoring case under the current culture. Results come out in dictionary enumeration
        /// order and are not sorted. When nothing matches, the result is an empty list, not null.
        /// </summary>
        public IReadOnlyCollection<AlarmType> FindAlarmTypes(string filter)
        {
            return alarmTypeDescriptions.Where(p => ContainsFilter(p.Value, filter)).Select(p => p.Key).ToList();
        }

        /// <summary>
        /// Same search over the system event table. The DiskAccessDenied entry has no fixed
        /// template, so it can match only if its LogValue exposes a non-blank Translation;
        /// ContainsFilter rejects blank ones before searching.
        /// </summary>
        public IReadOnlyCollection<SystemEventTrigger> FindSystemEventTriggers(string filter)
        {
            return systemEventDescriptions.Where(p => ContainsFilter(p.Value, filter)).Select(p => p.Key).ToList();
        }

        /// <summary>
        /// Searches the master table. Several types share one text, so one filter can return
        /// several types at once. For example, JpegDriverReceiveTimeoutMessage and
        /// JpegDriverTcpConnectError both use the streaming event failure text, so any filter that
        /// matches one also returns the other.
        /// </summary>
        public IReadOnlyCollection<DetailedLogType> FindDetailedLogTypes(string filter)
        {
            return this.descriptions.Where(p => ContainsFilter(p.Value, filter)).Select(p => p.Key).ToList();
        }

        /// <summary>
        /// Unlike the other Find methods, this one does not use ContainsFilter. The values are
        /// plain strings with no placeholders to strip. Because Unknown is shown as a dash, a
        /// filter of "-" returns Unknown, and also any category whose localized name contains a
        /// dash.
        /// </summary>
        public IReadOnlyCollection<LogCategoryType> FindCategory(string filter)
        {
            return this.categories
                .Where(p => p.Value.Contains(filter, StringComparison.CurrentCultureIgnoreCase))
                .Select(p => p.Key)
                .ToList();
        }

        /// <summary>
        /// Same placeholder-blind search over the job type table. The matching JobType values are
        /// returned, not the job state log types that embed them.
        /// </summary>
        public IReadOnlyCollection<JobType> FindJobTypes(string filter)
        {
            return this.jobTypes
                .Where(p => ContainsFilter(p.Value, filter))
                .Select(p => p.Key)
                .ToList();
        }

        /// <summary>
        /// The direction of the check matters: the fixed label must contain the filter, not the
        /// filter the label. A partially typed word, such as the first few letters of the label,
        /// therefore matches, while a filter longer than the label never does. The comparison
        /// ignores case under the current culture.
        /// </summary>
        public static bool IsAlarmMatch(string filter)
        {
            return Properties.Resources.AlarmLogModel_LogGroupType.Contains(filter, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Same label-contains-filter test against the audit group label. It is static and reads
        /// only a resource string, so it needs no table from the constructor.
        /// </summary>
        public static bool IsAuditMatch(string filter)
        {
            return Properties.Resources.AuditLogModel_LogGroupType.Contains(filter, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Same test against the event group label. Like the alarm and audit checks, its result
        /// follows the current UI culture's resource text.
        /// </summary>
        public static bool IsEventMatch(string filter)
        {
            return Properties.Resources.EventLogModel_LogGroupType.Contains(filter, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Tests against the exact text that GetRecordingIsRedactedTranslation produces for a true
        /// flag. A filter that matches here therefore lines up with entries whose redaction key
        /// rendered visible text.
        /// </summary>
        public static bool IsVideoRedacted(string filter)
        {
            return Properties.Resources.LogTranslator_Recording_is_redacted.Contains(filter, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Unlike ToDescription, a missing entry here is not logged and softened but thrown. Any
        /// LogCategoryType value other than Unknown, Info or Error raises
        /// ArgumentOutOfRangeException, so callers must only pass those three.
        /// </summary>
        public string ToCategory(LogCategoryType category)
        {
            if (!this.categories.TryGetValue(category, out var value))
            {
                throw new ArgumentOutOfRangeException(nameof(category));
            }

            return value;
        }

        /// <summary>
        /// Turns the raw job type stored in a key into that job's own rendered sentence. For
        /// example, "4" is parsed as an integer, cast to (JobType)4, looked up in jobTypes and
        /// rendered with the same keys. Null, empty or non-numeric text such as "abc" fails
        /// TryParse and yields the unknown text.
        /// </summary>
        private static string GetJobTypeTranslation(IReadOnlyDictionary<JobType, LogValue> jobTypes, IDictionary<LogKey, string> keys, string keyValue)
        {
            // Parsing uses the invariant culture with NumberStyles.Integer, so surrounding
            // whitespace and a leading sign are accepted, while group separators or decimals, such
            // as "1,000" or "4.0", are rejected whatever the current culture is.
            if (!int.TryParse(keyValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var jobType))
            {
                Log.Warn($"Unable to parse keyValue {keyValue} to JobType");
                return Properties.Resources.Unknown;
            }

            // The cast does not check that JobType defines the number. A value such as 999 casts
            // without error and then falls through to the warning below because the table has no
            // entry for it.
            if (jobTypes.TryGetValue((JobType)jobType, out var logValue))
            {
                return logValue.ToDescription(keys);
            }

            // An undefined enum value prints as its number in this message, so the warning still
            // shows what was stored.
            Log.Warn($"Translation not available for JobType: {(JobType)jobType}");
            return Properties.Resources.Unknown;
        }

        /// <summary>
        /// Same parse, cast and look-up pattern as the job translation, with two differences.
        /// isTriggerOn is forwarded unchanged to the value's two-argument ToDescription overload,
        /// and both failure paths return the system-event-specific unknown text instead of the
        /// generic one.
        /// </summary>
        private static string GetSystemEventTriggerTranslation(IReadOnlyDictionary<SystemEventTrigger, LogValue> systemEventDescriptions, IDictionary<LogKey, string> keys, string keyValue, bool isTriggerOn)
        {
            if (!int.TryParse(keyValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var systemEventTrigger))
            {
                Log.Warn($"Unable to parse keyValue {keyValue} to SystemEventTrigger");
                return Properties.Resources.Log_SystemEvent_Unknown;
            }

            // As with jobs, the cast accepts numbers that SystemEventTrigger does not define; such
            // numbers simply miss the table.
            if (systemEventDescriptions.TryGetValue((SystemEventTrigger)systemEventTrigger, out var logValue))
            {
                return logValue.ToDescription(keys, isTriggerOn);
            }

            Log.Warn($"Translation not available for SystemEventTrigger: {(SystemEventTrigger)systemEventTrigger}");
            return Properties.Resources.Log_SystemEvent_Unknown;
        }

        /// <summary>
        /// Alarm counterpart of the job translation. A parse failure and a missing alarm type both
        /// log a warning and return the generic unknown text, so the caller cannot tell the two
        /// cases apart from the result.
        /// </summary>
        private static string GetAlarmTypeTranslation(IReadOnlyDictionary<AlarmType, LogValue> alarmTypeDescriptions, IDictionary<LogKey, string> keys, string keyValue)
        {
            if (!int.TryParse(keyValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var alarmType))
            {
                Log.Warn($"Unable to parse keyValue {keyValue} to AlarmType");
                return Properties.Resources.Unknown;
            }

            if (alarmTypeDescriptions.TryGetValue((AlarmType)alarmType, out var logValue))
            {
                return logValue.ToDescription(keys);
            }

            Log.Warn($"Translation not available for AlarmType: {(AlarmType)alarmType}");
            return Properties.Resources.Unknown;
        }

        /// <summary>
        /// Computes the disk-access-denied text from the entry's keys rather than from a fixed
        /// template. param is unboxed to bool, so a non-bool argument throws InvalidCastException
        /// and a null one throws NullReferenceException. For example, with no KeyStringFirst key
        /// the generic text is returned; with disk id "D1" and false, the Off variant formatted
        /// with "D1"; with true, the On variant.
        /// </summary>
        private static string GetDiskAccessDeniedTranslation(IDictionary<LogKey, string> keys, object param)
        {
            var showDirectory = (bool)param;
            // GetKeyValue never returns null: a missing or null key comes back as the dash, while
            // an empty string stored under the key comes back as it is.
            var diskId = GetKeyValue(keys, LogKey.KeyStringFirst);

            // Both tests are needed, because an empty stored value and the dash returned for a
            // missing key both mean that no disk is named. Either way the generic text, with no
            // disk id, is returned.
            if (string.IsNullOrEmpty(diskId) || diskId == DefaultValue)
            {
                return Properties.Resources.Log_SystemEvent_DiskAccessDenied;
            }

            if (!showDirectory)
            {
                return Properties.Resources.Log_SystemEvent_DiskAccessDenied_With_Directory_Off.FormatUI(diskId);
            }

            return Properties.Resources.Log_SystemEvent_DiskAccessDenied_With_Directory_On.FormatUI(diskId);
        }

        /// <summary>
        /// Turns a stored flag into optional text. Convert.ToBoolean accepts "true" or "false" in
        /// any letter case, with surrounding whitespace, and returns false for null. Any other
        /// text, such as "1" or "yes", throws FormatException, which is not caught here. A false
        /// flag yields an empty string, so nothing is added to the rendered line.
        /// </summary>
        private static string GetRecordingIsRedactedTranslation(IDictionary<LogKey, string> keys, string v)
        {
            var redacted = Convert.ToBoolean(v, System.Globalization.CultureInfo.CurrentCulture);
            return redacted ? Properties.Resources.LogTranslator_Recording_is_redacted : string.Empty;
        }

        /// <summary>
        /// Reads one key with a single fallback. A missing key and a key stored as null both give
        /// the dash, so callers never see null. An empty string is returned unchanged and needs its
        /// own check, as GetDiskAccessDeniedTranslation does.
        /// </summary>
        private static string GetKeyValue(IDictionary<LogKey, string> keys, LogKey key)
        {
            if (!keys.TryGetValue(key, out var value))
            {
                return DefaultValue;
            }

            return value ?? DefaultValue;
        }

        /// <summary>
        /// Search predicate shared by every Find method except FindCategory. A null, empty or
        /// whitespace Translation is rejected first, so entries without a fixed template never
        /// match and the regex never receives null.
        /// </summary>
        private static bool ContainsFilter(LogValue value, string filter)
        {
            if (string.IsNullOrWhiteSpace(value.Translation))
            {
                return false;
            }

            // We remove all groups of {digits} so we don't match on them
            var result = Regex.Replace(value.Translation, @"{[\d]+}", " ");
            // For example, "Rule {0} edited" becomes "Rule   edited", so the filter "0" no longer
            // matches but "Rule" still does. Each placeholder is replaced by a space rather than
            // removed, so "a{0}b" becomes "a b" and the filter "ab" cannot match across it.
            // Placeholders with a format part, such as "{0:N}", do not fit the pattern and stay
            // searchable.
            return result.Contains(filter, StringComparison.CurrentCultureIgnoreCase);
        }
        
        /// <summary>
        /// Fills the master table through the helpers below, in the listed order. Dictionary.Add
        /// throws ArgumentException for a key it already holds, so any helper that uses Add must
        /// register each DetailedLogType exactly once across all helpers, or construction fails.
        /// The system event, alarm and job tables, and the key translators, reach only the few
        /// helpers that take them as arguments.
        /// </summary>
        private static IReadOnlyDictionary<DetailedLogType, LogValue> AddDescriptions(IReadOnlyDictionary<SystemEventTrigger, LogValue> systemEventDescriptions, IReadOnlyDictionary<AlarmType, LogValue> alarmTypeDescriptions, IReadOnlyDictionary<JobType, LogValue> jobTypes, [NotNull] IEnumerable<ILogKeyTranslator> logKeyTranslators)
        {
            var descriptions = new Dictionary<DetailedLogType, LogValue>();

            AddUserDescriptions(descriptions);
            AddSchedulesDescriptions(descriptions);
            AddRulesDescriptions(descriptions);
            AddCameraDescriptions(descriptions);
            AddViewsDescriptions(descriptions);
            AddIoPortsDescriptions(descriptions);
            AddStreamingDescriptions(descriptions);
            AddPtzAutoTrackingDescriptions(descriptions);
            AddRecordingStorageDescriptions(descriptions);
            AddExportDescriptions(descriptions);
            AddLicenseDescriptions(descriptions);
            AddInventorySyncDescriptions(descriptions);
            AddMailDescriptions(descriptions);
            AddBookmarkDescriptions(descriptions);
            AddAcsApiDescriptions(descriptions);
            AddAcapDescriptions(descriptions);
            AddAssignIpDescriptions(descriptions);
            AddConfigureDevicesDescriptions(descriptions);
            AddRestorePointDescriptions(descriptions);
            AddFirmwareDescriptions(descriptions);
            AddFactoryResetDescriptions(descriptions);
            AddReplaceDeviceDescriptions(descriptions);
            AddRestartDeviceDescriptions(descriptions);
            AddSetDateAndTimeDescriptions(descriptions);
            AddSetPasswordDescriptions(descriptions);
            AddCollectDataDescriptions(descriptions);
            AddAccessControlDescriptions(descriptions);
            AddSpeakAndCallDescriptions(descriptions);
            AddObsoleteDescriptions(descriptions);
            AddSoftwareUpgradeCheckDescriptions(descriptions);
            AddInstallationVerifierDescriptions(descriptions);
            AddCertificateDescriptions(descriptions);
            AddExternalDataDescriptions(descriptions);
            AddExternalDataSourceDescriptions(descriptions);
            AddServerLanguageDescriptions(descriptions);
            AddGeneralDescriptions(descriptions, systemEventDescriptions, alarmTypeDescriptions);
            // Receives the finished job table, which its six lambdas capture. That is why jobTypes
            // is built in the constructor before this method runs.
            AddJobDescriptions(descriptions, jobTypes);
            AddComponentDescriptions(descriptions);
            AddDeviceTabDescriptions(descriptions);
            AddProxyPostBufferDescriptions(descriptions);
            AddActionDescriptions(descriptions);
            AddUpdateServiceAgentDescriptions(descriptions);
            AddDirectoryEntryDescriptions(descriptions);
            AddSystemBackupStartedDescriptions(descriptions);
            // The only helper here that needs the injected key translators. It turns them into the
            // key translation dictionary shared by the streaming event entries.
            AddStreamingEventDescriptions(descriptions, logKeyTranslators);
            AddEventCategoriesEditedDescriptions(descriptions);
            AddEventCategoriesClearedOverrideDescriptions(descriptions);
            AddEventCategoriesNameEditedDescriptions(descriptions);
            AddEventCategoriesColorEditedDescriptions(descriptions);
            AddEventCategoriesClearedColorDescriptions(descriptions);
            AddEventCategoryCreatedDescriptions(descriptions);
            AddEventCategoryRemovedDescriptions(descriptions);

            // These helpers live in other types but receive the same dictionary instance, so
            // whatever they add is read by ToDescription and searched by FindDetailedLogTypes like
            // the entries added here.
            VideoStreamingProfileChangeEventHelper.AddDescriptions(descriptions);
            AudioStreamingProfileChangeEventHelper.AddDescriptions(descriptions);
            MiscellaneousStreamingProfileChangeEventHelper.AddDescriptions(descriptions);

            AddEventUpdatedDescriptions(descriptions);
            AddEventClearedCategoriesDescriptions(descriptions);
            AddSetConfigurationDescriptions(descriptions);
            // This helper writes through the indexer instead of Add. Because it runs near the end,
            // it replaces any earlier entry for its three snapshot types instead of throwing.
            // Moving it earlier would let a later Add for the same key fail.
            AddSnapshotAuditLogDescriptions(descriptions);
            AddEventUpdatedWithDetailsDescriptions(descriptions);
            AddEventClearedCategoriesWithDetailsDescriptions(descriptions);

            return descriptions;
        }

        /// <summary>
        /// Registers the six job state types. Each template takes the JobType key, and a per-entry
        /// key translation replaces the raw number with the job's own text. For example, JobFailed
        /// with JobType "2" calls GetJobTypeTranslation, which renders (JobType)2 from the captured
        /// table and puts the result into the JobFailed template.
        /// </summary>
        private static void AddJobDescriptions(IDictionary<DetailedLogType, LogValue> descriptions, IReadOnlyDictionary<JobType, LogValue> jobTypes)
        {
            // Every entry gets its own KeyTranslations dictionary, but all six lambdas capture the
            // same jobTypes instance passed into this method.
            descriptions.Add(DetailedLogType.JobPending, new LogValue(Properties.Resources.Log_JobPending, LogKey.JobType)
            {
                KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>
                {
                    { LogKey.JobType, (keys, value) => GetJobTypeTranslation(jobTypes, keys, value) }
                }
            });
            descriptions.Add(DetailedLogType.JobOngoing, new LogValue(Properties.Resources.Log_JobOngoing, LogKey.JobType)
            {
                KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>
                {
                    { LogKey.JobType, (keys, keyValue) => GetJobTypeTranslation(jobTypes, keys, keyValue) }
                }
            });
            descriptions.Add(DetailedLogType.JobCanceling, new LogValue(Properties.Resources.Log_JobCanceling, LogKey.JobType)
            {
                KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>
                {
                    { LogKey.JobType, (keys, keyValue) => GetJobTypeTranslation(jobTypes, keys, keyValue) }
                }
            });
            descriptions.Add(DetailedLogType.JobCanceled, new LogValue(Properties.Resources.Log_JobCanceled, LogKey.JobType)
            {
                KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>
                {
                    { LogKey.JobType, (keys, keyValue) => GetJobTypeTranslation(jobTypes, keys, keyValue) }
                }
            });
            descriptions.Add(DetailedLogType.JobFailed, new LogValue(Properties.Resources.Log_JobFailed, LogKey.JobType)
            {
                KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>
                {
                    { LogKey.JobType, (keys, keyValue) => GetJobTypeTranslation(jobTypes, keys, keyValue) }
                }
            });
            descriptions.Add(DetailedLogType.JobFinished, new LogValue(Properties.Resources.Log_JobFinished, LogKey.JobType)
            {
                KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>
                {
                    { LogKey.JobType, (keys, keyValue) => GetJobTypeTranslation(jobTypes, keys, keyValue) }
                }
            });
        }

        /// <summary>
        /// The template is just the first placeholder, so the rendered text is whatever the Message
        /// key holds. For search, "{0}" is blanked to a single space, so any filter containing a
        /// letter never finds this type.
        /// </summary>
        private static void AddComponentDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.ComponentLogEvent, new LogValue("{0}", LogKey.Message));
        }

        /// <summary>
        /// Opening and closing a device tab are separate types with the same single key, the camera
        /// name.
        /// </summary>
        private static void AddDeviceTabDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.DeviceTabOpened, new LogValue(Properties.Resources.Opened_device_configuration_tab, LogKey.CameraName));
            descriptions.Add(DetailedLogType.DeviceTabClosed, new LogValue(Properties.Resources.Closed_device_configuration_tab, LogKey.CameraName));
        }

        /// <summary>
        /// Certificate, 802.1X and HTTPS operations follow one lifecycle of started, was started,
        /// successful, canceled and failed. In every step the server IP is passed first and the
        /// user name second, so each text must use its placeholders in that order. The saved,
        /// exported, requested and remoting renewal entries take no keys, so their text is fixed.
        /// </summary>
        private static void AddCertificateDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.DeleteCertificatesStarted, new LogValue(Properties.Resources.Log_DeleteCertificatesStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DeleteCertificatesWasStarted, new LogValue(Properties.Resources.Log_DeleteCertificatesWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DeleteCertificatesSuccessful, new LogValue(Properties.Resources.Log_DeleteCertificatesSuccessful, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DeleteCertificatesCanceled, new LogValue(Properties.Resources.Log_DeleteCertificatesCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DeleteCertificatesFailed, new LogValue(Properties.Resources.Log_DeleteCertificatesFailed, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.InstallCertificatesStarted, new LogValue(Properties.Resources.Log_InstallCertificatesStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.InstallCertificatesWasStarted, new LogValue(Properties.Resources.Log_InstallCertificatesWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.InstallCertificatesSuccessful, new LogValue(Properties.Resources.Log_InstallCertificatesSuccessful, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.InstallCertificatesCanceled, new LogValue(Properties.Resources.Log_InstallCertificatesCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.InstallCertificatesFailed, new LogValue(Properties.Resources.Log_InstallCertificatesFailed, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.EnableDot1XStarted, new LogValue(Properties.Resources.Log_EnableDot1XStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.EnableDot1XWasStarted, new LogValue(Properties.Resources.Log_EnableDot1XWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.EnableDot1XSuccessful, new LogValue(Properties.Resources.Log_EnableDot1XSuccessful, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.EnableDot1XCanceled, new LogValue(Properties.Resources.Log_EnableDot1XCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.EnableDot1XFailed, new LogValue(Properties.Resources.Log_EnableDot1XFailed, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DisableDot1XStarted, new LogValue(Properties.Resources.Log_DisableDot1XStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DisableDot1XWasStarted, new LogValue(Properties.Resources.Log_DisableDot1XWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DisableDot1XSuccessful, new LogValue(Properties.Resources.Log_DisableDot1XSuccessful, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DisableDot1XCanceled, new LogValue(Properties.Resources.Log_DisableDot1XCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.DisableDot1XFailed, new LogValue(Properties.Resources.Log_DisableDot1XFailed, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsEnableWasStarted, new LogValue(Properties.Resources.Log_HttpsEnableWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsEnableStarted, new LogValue(Properties.Resources.Log_HttpsEnableStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsEnableSuccessful, new LogValue(Properties.Resources.Log_HttpsEnableSuccessful, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsEnableCanceled, new LogValue(Properties.Resources.Log_HttpsEnableCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsEnableFailed, new LogValue(Properties.Resources.Log_HttpsEnableFailed, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsReinitializeWasStarted, new LogValue(Properties.Resources.Log_HttpsLostConnection, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsDisableWasStarted, new LogValue(Properties.Resources.Log_HttpsDisableWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsDisableStarted, new LogValue(Properties.Resources.Log_HttpsDisableStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsDisableSuccessful, new LogValue(Properties.Resources.Log_HttpsDisableSuccessful, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsDisableCanceled, new LogValue(Properties.Resources.Log_HttpsDisableCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.HttpsDisableFailed, new LogValue(Properties.Resources.Log_HttpsDisableFailed, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RenewCertificatesSuccessful, new LogValue(Properties.Resources.Log_RenewCertificatesSuccesful, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RenewCertificatesCommunicationError, new LogValue(Properties.Resources.Log_RenewCertificatesCommunicationError, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RenewCertificatesFailed, new LogValue(Properties.Resources.Log_RenewCertificatesFailed, LogKey.ServerIP, LogKey.UserName));
            // These settings-update pairs take only the camera name, unlike the operation steps
            // above, which take server IP and user.
            descriptions.Add(DetailedLogType.CASettingsWasUpdated, new LogValue(Properties.Resources.Log_CASettingsWasUpdated, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CASettingsUpdated, new LogValue(Properties.Resources.Log_CASettingsUpdated, LogKey.CameraName));
            descriptions.Add(DetailedLogType.Dot1XSettingsWasUpdated, new LogValue(Properties.Resources.Log_Dot1XSettingsWasUpdated, LogKey.CameraName));
            descriptions.Add(DetailedLogType.Dot1XSettingsUpdated, new LogValue(Properties.Resources.Log_Dot1XSettingsUpdated, LogKey.CameraName));
            descriptions.Add(DetailedLogType.HttpsSettingsWasUpdated, new LogValue(Properties.Resources.Log_HttpsSettingsWasUpdated, LogKey.CameraName));
            descriptions.Add(DetailedLogType.HttpsSettingsUpdated, new LogValue(Properties.Resources.Log_HttpsSettingsUpdated, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CertificateSettingsWasUpdated, new LogValue(Properties.Resources.Log_CertificateSettingsWasUpdated, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CertificateSettingsUpdated, new LogValue(Properties.Resources.Log_CertificateSettingsUpdated, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CertificateWasSaved, new LogValue(Properties.Resources.Log_CertificateWasSaved));
            descriptions.Add(DetailedLogType.CertificateWasSavedWithKey, new LogValue(Properties.Resources.Log_CertificateWasSavedWithKey));
            descriptions.Add(DetailedLogType.PublicCertificateExported, new LogValue(Properties.Resources.Log_CertificateExported_Public));
            descriptions.Add(DetailedLogType.PrivateCertificateExported, new LogValue(Properties.Resources.Log_CertificateExported_Private));
            descriptions.Add(DetailedLogType.PublicCertificateRequested, new LogValue(Properties.Resources.Log_CertificateRequested_Public));
            descriptions.Add(DetailedLogType.PrivateCertificateRequested, new LogValue(Properties.Resources.Log_CertificateRequested_Private));
            descriptions.Add(DetailedLogType.RemotingCertificateRenewSuccess, new LogValue(Properties.Resources.Log_RemotingCertificateRenewSuccess));
            descriptions.Add(DetailedLogType.RemotingCertificateRenewFailed, new LogValue(Properties.Resources.Log_RemotingCertificateRenewFailed));
            descriptions.Add(DetailedLogType.CAIssuedCustomCertificate, new LogValue(Properties.Resources.Log_CAIssuedCustomCertificate, LogKey.CameraName));
            // Both automated certificate authority entries take a single Duration key.
            descriptions.Add(DetailedLogType.CaAutomatedRegeneration, new LogValue(Properties.Resources.Log_GeneratedNewCertificateAuthority, LogKey.Duration));
            descriptions.Add(DetailedLogType.CaAutomatedImport, new LogValue(Properties.Resources.LogImportedNewCertificateAuthority, LogKey.Duration));
        }

        /// <summary>
        /// The four installation verifier outcomes carry no keys, so each renders its resource text
        /// unchanged.
        /// </summary>
        private static void AddInstallationVerifierDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.InstallationVerifierStarted, new LogValue(Properties.Resources.Log_InstallationVerifierStarted));
            descriptions.Add(DetailedLogType.InstallationVerifierCanceled, new LogValue(Properties.Resources.Log_InstallationVerifierCancelled));
            descriptions.Add(DetailedLogType.InstallationVerifierFailed, new LogValue(Properties.Resources.Log_InstallationVerifierFailed));
            descriptions.Add(DetailedLogType.InstallationVerifierFinished, new LogValue(Properties.Resources.Log_InstallationVerifierFinished));
        }

        /// <summary>
        /// The upgrade-check entries take no keys. Only the interval change and the startup check
        /// are registered here.
        /// </summary>
        private static void AddSoftwareUpgradeCheckDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.SoftwareUpgradeCheckIntervalChangedToNever, new LogValue(Properties.Resources.Log_SoftwareUpgradeCheckIntervalChangedToNever));
            descriptions.Add(DetailedLogType.SoftwareUpgradeCheckIntervalChangedToEveryStartup, new LogValue(Properties.Resources.Log_SoftwareUpgradeCheckIntervalChangedToEveryStartup));
            descriptions.Add(DetailedLogType.SoftwareUpgradeCheckPerformedOnStartup, new LogValue(Properties.Resources.Log_SoftwareUpgradeCheckPerformed_Pro));
        }

        /// <summary>
        /// These types stay registered so that stored rows of these types still render. Removing
        /// any entry here would make ToDescription log an error and show the unknown text for such
        /// rows, and searches would stop returning the type.
        /// </summary>
        private static void AddObsoleteDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.DeviceUserOperationStarted, new LogValue(Properties.Resources.Log_DeviceUserOperationStarted));
            descriptions.Add(DetailedLogType.DiscoveredDeviceAddressChanged, new LogValue(Properties.Resources.Log_DiscoveredDeviceAddressChanged, LogKey.DeviceAddress, LogKey.UserName));
            descriptions.Add(DetailedLogType.DeviceRestartStarted, new LogValue(Properties.Resources.Log_DeviceRestartStarted, LogKey.UserName));

            descriptions.Add(DetailedLogType.FirmwareImporting, new LogValue(Properties.Resources.Log_FirmwareImporting));
            descriptions.Add(DetailedLogType.FirmwareDownloading, new LogValue(Properties.Resources.Log_FirmwareDownloading));
            descriptions.Add(DetailedLogType.LiveViewSettingsEdited, new LogValue(Properties.Resources.Log_LiveViewSettingsEdited));
        }

        /// <summary>
        /// Speak and call actions all take just the camera name as their single key.
        /// </summary>
        private static void AddSpeakAndCallDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.SpeakStarted, new LogValue(Properties.Resources.Log_SpeakStarted, LogKey.CameraName));
            descriptions.Add(DetailedLogType.SpeakStopped, new LogValue(Properties.Resources.Log_SpeakStopped, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CallAnswer, new LogValue(Properties.Resources.Log_CallAnswer, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CallIgnore, new LogValue(Properties.Resources.Log_CallIgnore, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CallEnd, new LogValue(Properties.Resources.Log_CallEnd, LogKey.CameraName));
        }

        /// <summary>
        /// The door actions and the door on/off events use the door name key, while the access
        /// point in and out events each use their own name key. An on/off pair always shares one
        /// key.
        /// </summary>
        private static void AddAccessControlDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.ActionLockDoor, new LogValue(Properties.Resources.Log_ActionLockDoor, LogKey.AccessControlDoorName));
            descriptions.Add(DetailedLogType.ActionUnlockDoor, new LogValue(Properties.Resources.Log_ActionUnlockDoor, LogKey.AccessControlDoorName));
            descriptions.Add(DetailedLogType.ActionAccessDoor, new LogValue(Properties.Resources.Log_ActionAccessDoor, LogKey.AccessControlDoorName));
            descriptions.Add(DetailedLogType.DoorEventDetectedOn, new LogValue(Properties.Resources.Log_DoorEventDetectedOn, LogKey.AccessControlDoorName));
            descriptions.Add(DetailedLogType.DoorEventDetectedOff, new LogValue(Properties.Resources.Log_DoorEventDetectedOff, LogKey.AccessControlDoorName));
            descriptions.Add(DetailedLogType.AccessPointInEventDetectedOn, new LogValue(Properties.Resources.Log_AccessPointInEventDetectedOn, LogKey.AccessPointInName));
            descriptions.Add(DetailedLogType.AccessPointInEventDetectedOff, new LogValue(Properties.Resources.Log_AccessPointInEventDetectedOff, LogKey.AccessPointInName));
            descriptions.Add(DetailedLogType.AccessPointOutEventDetectedOn, new LogValue(Properties.Resources.Log_AccessPointOutEventDetectedOn, LogKey.AccessPointOutName));
            descriptions.Add(DetailedLogType.AccessPointOutEventDetectedOff, new LogValue(Properties.Resources.Log_AccessPointOutEventDetectedOff, LogKey.AccessPointOutName));
        }

        /// <summary>
        /// Data collection follows the same five-step lifecycle as the certificate operations, with
        /// server IP first and user name second.
        /// </summary>
        private static void AddCollectDataDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.CollectDataWasStarted, new LogValue(Properties.Resources.Log_CollectDataWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.CollectDataStarted, new LogValue(Properties.Resources.Log_CollectDataStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.CollectDataFinished, new LogValue(Properties.Resources.Log_CollectDataFinished, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.CollectDataCanceled, new LogValue(Properties.Resources.Log_CollectDataCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.CollectDataError, new LogValue(Properties.Resources.Log_CollectDataError, LogKey.ServerIP, LogKey.UserName));
        }

        /// <summary>
        /// Date and time changes use the same key pair, in the same order: server IP, then user
        /// name.
        /// </summary>
        private static void AddSetDateAndTimeDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.SetDateTime, new LogValue(Properties.Resources.Log_SetDateTime, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDateTimeStartedEventLog, new LogValue(Properties.Resources.Log_SetDateTimeStartedEventLog, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDateTimeEventLog, new LogValue(Properties.Resources.Log_SetDateTimeEventLog, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDateTimeCanceled, new LogValue(Properties.Resources.Log_SetDateTimeCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDateTimeFailed, new LogValue(Properties.Resources.Log_SetDateTimeFailed, LogKey.ServerIP, LogKey.UserName));
        }

        /// <summary>
        /// Device restart entries take server IP and user name, keeping the order used by the other
        /// device operations.
        /// </summary>
        private static void AddRestartDeviceDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.RestartDevice, new LogValue(Properties.Resources.Log_RestartDevice, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RestartDeviceStarted, new LogValue(Properties.Resources.Log_RestartDeviceStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RestartDeviceFinished, new LogValue(Properties.Resources.Log_RestartDeviceFinished, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RestartDeviceCanceled, new LogValue(Properties.Resources.Log_RestartDeviceCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RestartDeviceError, new LogValue(Properties.Resources.Log_RestartDeviceError, LogKey.ServerIP, LogKey.UserName));
        }

        /// <summary>
        /// Factory reset repeats the lifecycle with server IP and user name. The failure step is
        /// called Failed here, while restart uses Error.
        /// </summary>
        private static void AddFactoryResetDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.FactoryResetWasStarted, new LogValue(Properties.Resources.Log_FactoryResetWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.FactoryResetStarted, new LogValue(Properties.Resources.Log_FactoryResetStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.FactoryResetFinished, new LogValue(Properties.Resources.Log_FactoryResetFinished, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.FactoryResetCanceled, new LogValue(Properties.Resources.Log_FactoryResetCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.FactoryResetFailed, new LogValue(Properties.Resources.Log_FactoryResetFailed, LogKey.ServerIP, LogKey.UserName));
        }

        /// <summary>
        /// Three groups share the server IP and user name keys: manually created restore points,
        /// nightly restore points and device restores. Only the nightly group has an extra
        /// no-changes outcome.
        /// </summary>
        private static void AddRestorePointDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.CreateRestorePointsWasStarted, new LogValue(Properties.Resources.LogTranslator_CreateRestorePointsWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.CreateRestorePointStarted, new LogValue(Properties.Resources.Log_CreateRestorePointStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.CreateRestorePointFinished, new LogValue(Properties.Resources.LogTranslator_CreateRestorePointsFinished, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.CreateRestorePointCanceled, new LogValue(Properties.Resources.LogTranslator_CreateRestorePointsCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.CreateRestorePointError, new LogValue(Properties.Resources.LogTranslator_CreateRestorePointsError, LogKey.ServerIP, LogKey.UserName));

            descriptions.Add(DetailedLogType.NightlyRestorePointStarted, new LogValue(Properties.Resources.Log_NightlyRestorePointStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.NightlyRestorePointFinished, new LogValue(Properties.Resources.Log_NightlyRestorePointFinished, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.NightlyRestorePointNoChanges, new LogValue(Properties.Resources.Log_NightlyRestorePointNoChanges, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.NightlyRestorePointCanceled, new LogValue(Properties.Resources.Log_NightlyRestorePointCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.NightlyRestorePointError, new LogValue(Properties.Resources.Log_NightlyRestorePointsError, LogKey.ServerIP, LogKey.UserName));


            descriptions.Add(DetailedLogType.RestoreDevicesWasStarted, new LogValue(Properties.Resources.Log_RestoreDevicesWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RestoreDevicesStarted, new LogValue(Properties.Resources.Log_RestoreDevicesStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RestoreDevicesFinished, new LogValue(Properties.Resources.Log_RestoreDevicesFinished, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RestoreDevicesCanceled, new LogValue(Properties.Resources.Log_RestoreDevicesCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.RestoreDevicesError, new LogValue(Properties.Resources.Log_RestoreDevicesError, LogKey.ServerIP, LogKey.UserName));
        }

        /// <summary>
        /// A single retrieve entry plus the set-configuration lifecycle, all keyed by server IP and
        /// user name in that order.
        /// </summary>
        private static void AddConfigureDevicesDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.RetrieveDeviceConfiguration, new LogValue(Properties.Resources.Log_RetrieveDeviceConfiguration, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDeviceConfigurationWasStarted, new LogValue(Properties.Resources.Log_SetDeviceConfigurationWasStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDeviceConfigurationStarted, new LogValue(Properties.Resources.Log_SetDeviceConfigurationStarted, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDeviceConfigurationSuccessful, new LogValue(Properties.Resources.Log_SetDeviceConfigurationSuccess, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDeviceConfigurationCanceled, new LogValue(Properties.Resources.Log_SetDeviceConfigurationCanceled, LogKey.ServerIP, LogKey.UserName));
            descriptions.Add(DetailedLogType.SetDeviceConfigurationError, new LogValue(Properties.Resources.Log_SetDeviceConfigurationError, LogKey.ServerIP, LogKey.UserName));
        }

        /// <summary>
        /// Key order differs between these entries. The snapshot entry passes camera then operator,
        /// while playback and recording snapshot pass operator then camera. When a text is edited,
        /// its placeholder numbers must follow the order listed in its own entry. The recording
        /// search entry takes a recording count and a source instead of a camera.
        /// </summary>
        private static void AddAcsApiDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.SnapshotAcsApi, new LogValue(Properties.Resources.Log_SnapshotAcsApi_Pro, LogKey.CameraName, LogKey.OperatorName));
            descriptions.Add(DetailedLogType.LiveStreamingStartedAcsApi, new LogValue(Properties.Resources.Log_LiveStreamingStartedAcsApi_Pro, LogKey.CameraName));
            descriptions.Add(DetailedLogType.RecordingSearchPerformedAcsApi, new LogValue(Properties.Resources.Log_RecordingSearchPerformedAcsApi_Pro, LogKey.NumberOfRecordings, LogKey.Source));
            descriptions.Add(DetailedLogType.PlaybackStartedAcsApi, new LogValue(Properties.Resources.Log_PlaybackStartedAcsApi_Pro, LogKey.OperatorName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.RecordingSnapshotAcsApi, new LogValue(Properties.Resources.Log_RecordingSnapshotAcsApi_Pro, LogKey.OperatorName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.AudioTransmissionStartedAcsApi, new LogValue(Properties.Resources.Log_AudioTransmissionStartedAcsApi_Pro, LogKey.CameraName));
            descriptions.Add(DetailedLogType.OnScreenControlTriggeredAcsApi, new LogValue(Properties.Resources.Log_OnScreenControlTriggeredAcsApi_Pro, LogKey.ControlId, LogKey.CameraName));
        }

        /// <summary>
        /// The bookmark entries pass the bookmark text first and the camera name second.
        /// </summary>
        private static void AddBookmarkDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.BookmarkAdded, new LogValue(Properties.Resources.Log_BookmarkAdded, LogKey.BookmarkText, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BookmarkEdited, new LogValue(Properties.Resources.Log_BookmarkEdited, LogKey.BookmarkText, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BookmarkDeleted, new LogValue(Properties.Resources.Log_BookmarkDeleted, LogKey.BookmarkText, LogKey.CameraName));
        }

        /// <summary>
        /// The three license-added entries take a license type and a software version. The
        /// remaining license actions take no keys.
        /// </summary>
        private static void AddLicenseDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.LicenseAdded, new LogValue(Properties.Resources.Log_LicenseAdded, LogKey.LicenseType, LogKey.DecoderSoftwareVersion));
            descriptions.Add(DetailedLogType.LicenseAddedGrace, new LogValue(Properties.Resources.Log_LicenseAddedGrace, LogKey.LicenseType, LogKey.DecoderSoftwareVersion));
            descriptions.Add(DetailedLogType.LicenseGraceConversion, new LogValue(Properties.Resources.Log_LicenseGraceConversion, LogKey.LicenseType, LogKey.DecoderSoftwareVersion));
            descriptions.Add(DetailedLogType.ManualLicensingToggledOn, new LogValue(Properties.Resources.ManualLicensingToggledOn));
            descriptions.Add(DetailedLogType.ManualLicensingToggledOff, new LogValue(Properties.Resources.ManualLicensingToggledOff));
            descriptions.Add(DetailedLogType.LicenseStatusRefresh, new LogValue(Properties.Resources.LicenseStatusRefresh));
            descriptions.Add(DetailedLogType.LicenseSystemDescriptionExported, new LogValue(Properties.Resources.ExportedSystemDescription));
            descriptions.Add(DetailedLogType.ImportedLicenseFile, new LogValue(Properties.Resources.ImportedLicenseFile));
        }

        /// <summary>
        /// Both inventory sync toggles are fixed texts with no keys.
        /// </summary>
        private static void AddInventorySyncDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.InventorySyncToggledOff, new LogValue(Properties.Resources.InventorySyncToggledOff));
            descriptions.Add(DetailedLogType.InventorySyncToggledOn, new LogValue(Properties.Resources.InventorySyncToggledOn));
        }

        /// <summary>
        /// Export entries mostly take the destination path. External export takes source,
        /// destination and camera. The no-recordings and already-started cases take no keys, and
        /// the body worn upload limit takes the body worn user.
        /// </summary>
        private static void AddExportDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.RecordingExportStarted, new LogValue(Properties.Resources.Log_RecordingExportStarted, LogKey.DestinationPath));
            descriptions.Add(DetailedLogType.ExternalRecordingExport, new LogValue(Properties.Resources.Log_ExternalRecordingExport, LogKey.ExportSource, LogKey.Destination, LogKey.CameraName));
            // The second key is a country code. It goes into the second placeholder of the
            // completed export text.
            descriptions.Add(DetailedLogType.RecordingExportCompleted, new LogValue(Properties.Resources.Log_RecordingExportCompleted, LogKey.DestinationPath, LogKey.CountryCode));
            descriptions.Add(DetailedLogType.RecordingExportCompletedNoRecordings, new LogValue(Properties.Resources.Log_RecordingExportCompletedNoRecordings));
            descriptions.Add(DetailedLogType.RecordingExportStartedAlreadyStarted, new LogValue(Properties.Resources.Log_RecordingExportAlreadyStarted));
            descriptions.Add(DetailedLogType.RecordingExportFailed, new LogValue(Properties.Resources.Log_RecordingExportFailed, LogKey.DestinationPath));
            descriptions.Add(DetailedLogType.RecordingExportConfigurationEdited, new LogValue(Properties.Resources.Log_RecordingExportConfigurationEdited));
            descriptions.Add(DetailedLogType.RecordingExportDiskSpaceShortage, new LogValue(Properties.Resources.Log_RecordingExportDiskSpaceShortage, LogKey.DestinationPath));
            descriptions.Add(DetailedLogType.BodyWornUploadLimitReached, new LogValue(Properties.Resources.Log_BodyWornUploadLimitReached, LogKey.BodyWornUser));
        }

        /// <summary>
        /// Autotracking start and stop each carry only the camera name.
        /// </summary>
        private static void AddPtzAutoTrackingDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.AutotrackingStarted, new LogValue(Properties.Resources.Log_AutotrackingStarted, LogKey.CameraName));
            descriptions.Add(DetailedLogType.AutotrackingStopped, new LogValue(Properties.Resources.Log_AutotrackingStopped, LogKey.CameraName));
        }
        
        /// <summary>
        /// Live and playback entries. Live ones take the camera only, playback ones take operator
        /// then camera, and PlaybackChanged adds the reported information between the user and the
        /// camera.
        /// </summary>
        private static void AddStreamingDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.LiveStreamingStarted, new LogValue(Properties.Resources.Log_LiveStreamingStarted, LogKey.CameraName));
            descriptions.Add(DetailedLogType.LiveStreamingStopped, new LogValue(Properties.Resources.Log_LiveStreamingStopped, LogKey.CameraName));
            descriptions.Add(DetailedLogType.ExternalLiveStreamStarted, new LogValue(Properties.Resources.Log_ExternalLiveStreamStarted, LogKey.OperatorName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.PlaybackStarted, new LogValue(Properties.Resources.Log_PlaybackStarted, LogKey.OperatorName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.PlaybackStopped, new LogValue(Properties.Resources.Log_PlaybackStopped, LogKey.OperatorName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.ExternalPlaybackStarted, new LogValue(Properties.Resources.Log_ExternalPlaybackStarted, LogKey.OperatorName, LogKey.CameraName));
            descriptions.Add(DetailedLogType.PlaybackChanged, new LogValue(Properties.Resources.Log_PlaybackChanged, LogKey.PlaybackUserName, LogKey.ReportedInformation, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BodyWornLiveStreamTriggered, new LogValue(Properties.Resources.Log_BodyWornLiveStreamTriggered, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BodyWornLiveStreamCanceled, new LogValue(Properties.Resources.Log_BodyWornLiveStreamCanceled, LogKey.CameraName));
        }

        /// <summary>
        /// Added, edited and removed take only the port name. Every active state adds the
        /// active-state name and every inactive state adds the inactive-state name, so the second
        /// key switches with the state.
        /// </summary>
        private static void AddIoPortsDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.IOPortAdded, new LogValue(Properties.Resources.Log_IOPortAdded, LogKey.DeviceIoName));
            descriptions.Add(DetailedLogType.IOPortEdited, new LogValue(Properties.Resources.Log_IOPortEdited, LogKey.DeviceIoName));
            descriptions.Add(DetailedLogType.IOPortRemoved, new LogValue(Properties.Resources.Log_IOPortRemoved, LogKey.DeviceIoName));
            descriptions.Add(DetailedLogType.OutputActivated, new LogValue(Properties.Resources.Log_OutputActivated, LogKey.DeviceIoName, LogKey.IoActiveName));
            descriptions.Add(DetailedLogType.OutputInactivated, new LogValue(Properties.Resources.Log_OutputInactivated, LogKey.DeviceIoName, LogKey.IoInactiveName));
            descriptions.Add(DetailedLogType.IOPortActive, new LogValue(Properties.Resources.Log_IOPortActive, LogKey.DeviceIoName, LogKey.IoActiveName));
            descriptions.Add(DetailedLogType.IOPortInactive, new LogValue(Properties.Resources.Log_IOPortInactive, LogKey.DeviceIoName, LogKey.IoInactiveName));
            descriptions.Add(DetailedLogType.IOResetActive, new LogValue(Properties.Resources.Log_IOResetActive, LogKey.DeviceIoName, LogKey.IoActiveName));
            descriptions.Add(DetailedLogType.IOResetInactive, new LogValue(Properties.Resources.Log_IOResetInactive, LogKey.DeviceIoName, LogKey.IoInactiveName));
        }
        
        /// <summary>
        /// The name-changed variants pass the new view name first and the old name second.
        /// EmptyViewsDeleted takes no keys.
        /// </summary>
        private static void AddViewsDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.ViewCreated, new LogValue(Properties.Resources.Log_ViewCreated, LogKey.ViewName));
            descriptions.Add(DetailedLogType.ViewFolderCreated, new LogValue(Properties.Resources.Log_ViewFolderCreated, LogKey.ViewName));
            descriptions.Add(DetailedLogType.ViewEdited, new LogValue(Properties.Resources.Log_ViewEdited, LogKey.ViewName));
            descriptions.Add(DetailedLogType.ViewEditedNameChanged, new LogValue(Properties.Resources.Log_ViewEditedNameChanged, LogKey.ViewName, LogKey.ViewOldName));
            descriptions.Add(DetailedLogType.ViewFolderEdited, new LogValue(Properties.Resources.Log_ViewFolderEdited, LogKey.ViewName));
            descriptions.Add(DetailedLogType.ViewFolderEditedNameChanged, new LogValue(Properties.Resources.Log_ViewFolderEditedNameChanged, LogKey.ViewName, LogKey.ViewOldName));
            descriptions.Add(DetailedLogType.ViewMoved, new LogValue(Properties.Resources.Log_ViewMoved, LogKey.ViewName));
            descriptions.Add(DetailedLogType.ViewFolderMoved, new LogValue(Properties.Resources.Log_ViewFolderMoved, LogKey.ViewName));
            descriptions.Add(DetailedLogType.ViewDeleted, new LogValue(Properties.Resources.Log_ViewDeleted, LogKey.ViewName));
            descriptions.Add(DetailedLogType.ViewFolderDeleted, new LogValue(Properties.Resources.Log_ViewFolderDeleted, LogKey.ViewName));
            descriptions.Add(DetailedLogType.EmptyViewsDeleted, new LogValue(Properties.Resources.Log_EmptyViewsDeleted));
        }

        /// <summary>
        /// Most camera entries take only the camera name. The renamed entry adds the camera id, the
        /// description edit adds the description, and the body worn user entries are also keyed by
        /// camera name.
        /// </summary>
        private static void AddCameraDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.CameraAdded, new LogValue(Properties.Resources.Log_CameraAdded, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CameraEdited, new LogValue(Properties.Resources.Log_CameraEdited, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CameraEditRenamed, new LogValue(Properties.Resources.Log_CameraEditRenamed, LogKey.CameraName, LogKey.CameraId));
            descriptions.Add(DetailedLogType.CameraRemoved, new LogValue(Properties.Resources.Log_CameraRemoved, LogKey.CameraName));

            descriptions.Add(DetailedLogType.CameraEnabled, new LogValue(Properties.Resources.Log_CameraEnabled, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CameraDisabled, new LogValue(Properties.Resources.Log_CameraDisabled, LogKey.CameraName));

            descriptions.Add(DetailedLogType.CameraStatusDown, new LogValue(Properties.Resources.Log_CameraStatusDown, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CameraStatusUp, new LogValue(Properties.Resources.Log_CameraStatusUp, LogKey.CameraName));

            descriptions.Add(DetailedLogType.BodyWornCameraAdded, new LogValue(Properties.Resources.Log_BodyWornCameraAdded, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BodyWornCameraRemoved, new LogValue(Properties.Resources.Log_BodyWornCameraRemoved, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BodyWornCameraUpdated, new LogValue(Properties.Resources.Log_BodyWornCameraUpdated, LogKey.CameraName));

            descriptions.Add(DetailedLogType.BodyWornUserAdded, new LogValue(Properties.Resources.Log_BodyWornUserAdded, LogKey.CameraName));
            descriptions.Add(DetailedLogType.BodyWornUserEdited, new LogValue(Properties.Resources.Log_BodyWornUserEdited, LogKey.CameraName));
            descriptions.Add(DetailedLogType.CameraDescriptionEdited, new LogValue(Properties.Resources.Log_CameraDescriptionEdited, LogKey.CameraName, LogKey.CameraDescription));
        }

        /// <summary>
        /// Rule failure entries pass the event or action first and the rule name second, except the
        /// maximum-record-actions entry, which passes the rule name first. The test HTTP
        /// notification entry takes its recipient.
        /// </summary>
        private static void AddRulesDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.RuleAdded, new LogValue(Properties.Resources.Log_RuleCreated, LogKey.RuleName));
            descriptions.Add(DetailedLogType.RuleEdited, new LogValue(Properties.Resources.Log_RuleEdited, LogKey.RuleName));
            descriptions.Add(DetailedLogType.RuleRemoved, new LogValue(Properties.Resources.Log_RuleDeleted, LogKey.RuleName));
            descriptions.Add(DetailedLogType.ContinuousRecordingEdited, new LogValue(Properties.Resources.Log_ContinuousRecordingEdited, LogKey.CameraName));

            descriptions.Add(DetailedLogType.TriggerRecordingNotStarted, new LogValue(Properties.Resources.Log_TriggerNotStarted, LogKey.RuleEvent, LogKey.RuleName));
            descriptions.Add(DetailedLogType.TriggerRecordingNotStopped, new LogValue(Properties.Resources.Log_TriggerNotStopped, LogKey.RuleEvent, LogKey.RuleName));
            descriptions.Add(DetailedLogType.TriggerActionNotActivated, new LogValue(Properties.Resources.Log_ActionNotActivated, LogKey.RuleAction, LogKey.RuleName));
            descriptions.Add(DetailedLogType.TriggerActionNotStarted, new LogValue(Properties.Resources.Log_ActionNotStarted, LogKey.RuleAction, LogKey.RuleName));
            descriptions.Add(DetailedLogType.RuleStoppedUnexpectedly, new LogValue(Properties.Resources.Log_RuleStoppedUnexpectedly, LogKey.RuleName));
            descriptions.Add(DetailedLogType.TriggerActionNotStopped, new LogValue(Properties.Resources.Log_ActionNotStopped, LogKey.RuleAction, LogKey.RuleName));
            descriptions.Add(DetailedLogType.TriggerActionNotDeactivated, new LogValue(Properties.Resources.Log_ActionNotDeactivated, LogKey.RuleAction, LogKey.RuleName));
            descriptions.Add(DetailedLogType.RuleNotExecutable, new LogValue(Properties.Resources.Log_RuleNotExecutable, LogKey.RuleName));
            descriptions.Add(DetailedLogType.TriggerAlarmMaxRecordActionsReached, new LogValue(Properties.Resources.Alarm_MaxRecordActionsReached, LogKey.RuleName, LogKey.RuleAction));
            descriptions.Add(DetailedLogType.RuleTurnedOn, new LogValue(Properties.Resources.RuleTurnedOn, LogKey.RuleName));
            descriptions.Add(DetailedLogType.RuleTurnedOff, new LogValue(Properties.Resources.RuleTurnedOff, LogKey.RuleName));
            descriptions.Add(DetailedLogType.TestHttpNotificationSent, new LogValue(Properties.Resources.Log_TestHttpNotificationSent, LogKey.HttpRecipient));
        }

        /// <summary>
        /// All schedule entries take the schedule name as their only key.
        /// </summary>
        private static void AddSchedulesDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.ScheduleAdded, new LogValue(Properties.Resources.Log_ScheduleCreated, LogKey.ScheduleName));
            descriptions.Add(DetailedLogType.ScheduleEdited, new LogValue(Properties.Resources.Log_ScheduleEdited, LogKey.ScheduleName));
            descriptions.Add(DetailedLogType.ScheduleRemoved, new LogValue(Properties.Resources.Log_ScheduleDeleted, LogKey.ScheduleName));
            descriptions.Add(DetailedLogType.ScheduleSetUsedAcsApi, new LogValue(Properties.Resources.Log_ScheduleSetUsedAcsApi, LogKey.ScheduleName));
            descriptions.Add(DetailedLogType.ScheduleUnsetUsedAcsApi, new LogValue(Properties.Resources.Log_ScheduleUnsetUsedAcsApi, LogKey.ScheduleName));
        }

        /// <summary>
        /// Every external data source entry is keyed only by the source id, including the entries
        /// for name and key updates.
        /// </summary>
        private static void AddExternalDataSourceDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.ExternalDataSourceRemoved, new LogValue(Properties.Resources.Log_ExternalDataSourceRemoved, LogKey.ExternalDataSourceId));
            descriptions.Add(DetailedLogType.ExternalDataSourceAdded, new LogValue(Properties.Resources.Log_ExternalDataSourceAdded, LogKey.ExternalDataSourceId));
            descriptions.Add(DetailedLogType.ExternalDataSourceEdited, new LogValue(Properties.Resources.Log_ExternalDataSourceEdited, LogKey.ExternalDataSourceId));
            descriptions.Add(DetailedLogType.ExternalDataSourceAddedAcsApi, new LogValue(Properties.Resources.Log_ExternalDataSourceAddedAcsApi_Pro, LogKey.ExternalDataSourceId));
            descriptions.Add(DetailedLogType.ExternalDataSourceRemovedAcsApi, new LogValue(Properties.Resources.Log_ExternalDataSourceRemovedAcsApi_Pro, LogKey.ExternalDataSourceId));
            descriptions.Add(DetailedLogType.ExternalDataSourceNameUpdatedAcsApi, new LogValue(Properties.Resources.Log_ExternalDataSourceNameUpdatedAcsApi, LogKey.ExternalDataSourceId));
            descriptions.Add(DetailedLogType.ExternalDataSourceKeyUpdatedAcsApi, new LogValue(Properties.Resources.Log_ExternalDataSourceKeyUpdatedAcsApi, LogKey.ExternalDataSourceId));
        }

        /// <summary>
        /// The language change entry carries the new server language key.
        /// </summary>
        private static void AddServerLanguageDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.ServerLanguageChanged, new LogValue(Properties.Resources.Log_ServerLanguageChanged, LogKey.ServerLanguage));
        }
        
        /// <summary>
        /// Buffer overload is a fixed text with no keys.
        /// </summary>
        private static void AddProxyPostBufferDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.ProxyPostBufferOverload, new LogValue(Properties.Resources.Log_ProxyPostBufferOverload));
        }

        /// <summary>
        /// Only ScheduleModified takes keys. Its day key goes through GetDayFromInt, so a stored
        /// "1" is shown as the current culture's name for Monday, while the hour key is inserted as
        /// stored.
        /// </summary>
        private static void AddUpdateServiceAgentDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.UpdateServiceManualUpdate, new LogValue(Properties.Resources.Log_UpdateServiceManualUpdate_Pro));
            descriptions.Add(DetailedLogType.UpdateServiceScheduleEnabled, new LogValue(Properties.Resources.Log_UpdateServiceScheduleEnabled));
            descriptions.Add(DetailedLogType.UpdateServiceScheduleDisabled, new LogValue(Properties.Resources.Log_UpdateServiceScheduleDisabled));
            descriptions.Add(DetailedLogType.UpdateServiceScheduleModified, new LogValue(Properties.Resources.Log_UpdateServiceScheduleModified, LogKey.NumberOfDays, LogKey.Hour)
            {
                KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>
                {
                    { LogKey.NumberOfDays, (keys, v) => GetDayFromInt(v) }
                }
            });
        }

        /// <summary>
        /// The directory search entry takes the result size and the request source, in that order.
        /// </summary>
        private static void AddDirectoryEntryDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.DirectoryEntrySearchPerformedAcsApi, new LogValue(Properties.Resources.Log_DirectoryEntrySearchPerformedAcsApi, LogKey.ResultSize, LogKey.RequestSource));
        }

        /// <summary>
        /// The backup start entry is keyed by camera name, like most single-key entries here.
        /// </summary>
        private static void AddSystemBackupStartedDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.SystemBackupStarted, new LogValue(Properties.Resources.Log_SystemBackup_Started, LogKey.CameraName));
        }

        /// <summary>
        /// Streaming failure entries share one key translation dictionary built from the injected
        /// translators. Because that one instance is assigned to all seven LogValue objects, a
        /// change to it affects every one of these entries.
        /// </summary>
        private static void AddStreamingEventDescriptions(IDictionary<DetailedLogType, LogValue> descriptions, [NotNull] IEnumerable<ILogKeyTranslator> logKeyTranslators)
        {
            // One array is reused by the first five entries, so they all read the camera id first
            // and the streaming filter second. The last two pass camera id and streaming media
            // instead.
            var logKeys = new[] { LogKey.CameraId, LogKey.StreamingFilter };
            // ToList materializes the injected sequence before the factory receives it.
            var keyTranslations = StreamingEventTranslationsFactory.CreateKeyTranslationsDictionary(logKeyTranslators.ToList());

            descriptions.Add(DetailedLogType.JpegDriverGenericError, new LogValue(Properties.Resources.AlarmType_StreamingInputFilterChainFailure, logKeys) { KeyTranslations = keyTranslations });
            descriptions.Add(DetailedLogType.JpegDriverUnrecoverableError, new LogValue(Properties.Resources.AlarmType_StreamingOutputFilterChainFailure_Live, logKeys) { KeyTranslations = keyTranslations });
            descriptions.Add(DetailedLogType.JpegDriverReceiveTimeout, new LogValue(Properties.Resources.AlarmType_StreamingOutputFilterChainFailure_Recording, logKeys) { KeyTranslations = keyTranslations });
            // This entry and the next use the same text, so they render alike and a text search
            // returns both types together.
            descriptions.Add(DetailedLogType.JpegDriverReceiveTimeoutMessage, new LogValue(Properties.Resources.AlarmType_StreamingOutputFilterChainFailure_Event, logKeys) { KeyTranslations = keyTranslations });
            descriptions.Add(DetailedLogType.JpegDriverTcpConnectError, new LogValue(Properties.Resources.AlarmType_StreamingOutputFilterChainFailure_Event, logKeys) { KeyTranslations = keyTranslations });
            descriptions.Add(DetailedLogType.MediaBufferBackLogError, new LogValue(Properties.Resources.AlarmType_StreamingMediaFrameInterleaverBufferRemoved_Event, LogKey.CameraId, LogKey.StreamingMedia) { KeyTranslations = keyTranslations });
            descriptions.Add(DetailedLogType.ErrorSourceMissingMedia, new LogValue(Properties.Resources.AlarmType_StreamingMissingMedia, LogKey.CameraId, LogKey.StreamingMedia) { KeyTranslations = keyTranslations });
        }

        /// <summary>
        /// Each event category helper adds one entry. The edited entry takes the category id, the
        /// name edit takes the name and the color edit takes the color, each followed by the camera
        /// name.
        /// </summary>
        private static void AddEventCategoriesEditedDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(DetailedLogType.EventCategoryEdited, new LogValue(Properties.Resources.Log_EventCategoryEdited, LogKey.EventCategoryId, LogKey.CameraName));
        }

        private static void AddEventCategoriesClearedOverrideDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // Clearing an override carries only the camera name.
            descriptions.Add(DetailedLogType.EventCategoryClearedOverride, new LogValue(Properties.Resources.Log_EventCategoryClearedOverride, LogKey.CameraName));
        }

        private static void AddEventCategoriesNameEditedDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // The new category name comes first and the camera second.
            descriptions.Add(DetailedLogType.EventCategoryNameEdited, new LogValue(Properties.Resources.Log_EventCategoryNameEdited, LogKey.EventCategoryName, LogKey.CameraName));
        }

        private static void AddEventCategoriesColorEditedDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // The color value comes first and the camera second.
            descriptions.Add(DetailedLogType.EventCategoryColorEdited, new LogValue(Properties.Resources.Log_EventCategoryColorEdited, LogKey.EventCategoryColor, LogKey.CameraName));
        }

        private static void AddEventCategoriesClearedColorDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // Clearing a color has only the camera name, like clearing an override.
            descriptions.Add(DetailedLogType.EventCategoryClearedColor, new LogValue(Properties.Resources.Log_EventCategoryClearedColor, LogKey.CameraName));
        }

        private static void AddEventCategoryCreatedDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // Category creation is keyed by camera name only.
            descriptions.Add(DetailedLogType.EventCategoryCreated, new LogValue(Properties.Resources.Log_EventCategoryCreated, LogKey.CameraName));
        }

        private static void AddEventCategoryRemovedDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // Removal, like creation, takes only the camera name.
            descriptions.Add(DetailedLogType.EventCategoryRemoved, new LogValue(Properties.Resources.Log_EventCategoryRemoved, LogKey.CameraName));
        }

        private static void AddEventUpdatedDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // The single key is the number of events whose categories changed.
            descriptions.Add(DetailedLogType.EventUpdatedCategories, new LogValue(Properties.Resources.Log_EventUpdatedCategories, LogKey.EventCategoryAffectedCount));
        }

        private static void AddEventClearedCategoriesDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // Clearing categories is a fixed text with no keys.
            descriptions.Add(DetailedLogType.EventClearedCategories, new LogValue(Properties.Resources.Log_EventClearedCategories));
        }

        private static void AddSetConfigurationDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            // The configuration request entry is keyed by camera name.
            descriptions.Add(DetailedLogType.SetConfigurationRequest, new LogValue(Properties.Resources.Log_SetConfigurationRequest, LogKey.CameraName));
        }

        /// <summary>
        /// Turns a stored day number into a localized day name. Parsing uses the invariant culture,
        /// but the name comes from the current culture. For example, "0" gives the current
        /// culture's name for Sunday and "6" for Saturday. Non-numeric text logs a warning and
        /// returns the unknown text.
        /// </summary>
        private static string GetDayFromInt(string keyValue)
        {
            if (!int.TryParse(keyValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var day))
            {
                Log.Warn("Unable to parse keyValue {0} to integer", keyValue);
                return Properties.Resources.Unknown;
            }

            // The cast accepts any integer, but GetDayName throws ArgumentOutOfRangeException for
            // values outside 0 to 6, such as "7". That exception is not caught here, so it reaches
            // whoever renders the entry.
            return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)day);
        }

        /// <summary>
        /// Builds the six system event texts. Network, recording and recording audio errors take
        /// the camera name, disk full and combined take no keys, and disk access denied passes the
        /// GetDiskAccessDeniedTranslation method itself, so its text is computed from the entry's
        /// keys.
        /// </summary>
        private static IReadOnlyDictionary<SystemEventTrigger, LogValue> AddSystemEventDescriptions()
        {
            var systemEventDescriptions = new Dictionary<SystemEventTrigger, LogValue>
            {
                { SystemEventTrigger.NetworkError, new LogValue(Properties.Resources.Log_SystemEvent_LostConnection, LogKey.CameraName) },
                { SystemEventTrigger.DiskFull, new LogValue(Properties.Resources.Log_SystemEvent_DiskFull) },
                { SystemEventTrigger.RecordingError, new LogValue(Properties.Resources.Log_SystemEvent_RecordingError, LogKey.CameraName) },
                { SystemEventTrigger.RecordingAudioError, new LogValue(Properties.Resources.Log_SystemEvent_RecordingAudioError, LogKey.CameraName) },
                { SystemEventTrigger.CombinedError, new LogValue(Properties.Resources.Log_SystemEvent_Combined) },
                { SystemEventTrigger.DiskAccessDenied, new LogValue(GetDiskAccessDeniedTranslation) },
            };

            return systemEventDescriptions;
        }

        /// <summary>
        /// Unknown is shown as the dash and not as a resource text, so it is the same in every
        /// language.
        /// </summary>
        private static IReadOnlyDictionary<LogCategoryType, string> AddCategories()
        {
            var categories = new Dictionary<LogCategoryType, string>
            {
                { LogCategoryType.Unknown, DefaultValue },
                { LogCategoryType.Info, Properties.Resources.Log_Info },
                { LogCategoryType.Error, Properties.Resources.Log_Error },
            };

            return categories;
        }
        
        /// <summary>
        /// Writes through the indexer, unlike the other helpers, so these three keys overwrite any
        /// earlier entry instead of throwing. The parameter is the concrete Dictionary, which
        /// matches the local table built in AddDescriptions.
        /// </summary>
        private static void AddSnapshotAuditLogDescriptions(Dictionary<DetailedLogType, LogValue> logValues)
        {
            logValues[DetailedLogType.SnapshotCreatedNoAuditLogInfo] = GetSnapshotAuditLogValue();
            logValues[DetailedLogType.SnapshotCreatedForExport] = GetSnapshotAuditLogValue();
            logValues[DetailedLogType.SnapshotCreatedForExternalRequest] = GetSnapshotAuditLogValue();
        }

        /// <summary>
        /// Each call returns a new LogValue built from GetAuditInfoTranslation rather than a fixed
        /// template, so the three snapshot types share no instance.
        /// </summary>
        private static LogValue GetSnapshotAuditLogValue()
        {
            return new LogValue(GetAuditInfoTranslation);
        }
    }
}
