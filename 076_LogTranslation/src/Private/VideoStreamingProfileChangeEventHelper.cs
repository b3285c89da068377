/*
 * Builds the localized description text for the high, medium and low streaming profile change log
 * types. AddDescriptions puts one entry per type into a caller-owned description table, and each
 * entry calls Translate with that fixed type when the log is shown. Translate writes a base line
 * naming the quality level and source, then walks the ChangeStrings table in order and appends one
 * line for each from/to key pair the log actually carries. Zip stream values are mapped to
 * readable resource texts along the way; all other values are printed as they arrive.
 */
namespace LogTranslation.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    using LogTranslation.Private;
    using LogTranslation.Properties;

    using WindowsClientApi.Common.LogHandling.Dtos;

    internal static class VideoStreamingProfileChangeEventHelper
    {
        /// <summary>
        /// Each entry pairs the key holding the old value, the key holding the new value and the
        /// format for that change line; the list order is the order the lines appear in the output.
        /// The resource is wrapped in a Func so it is read each time Translate runs, not once when
        /// this table is built.
        /// </summary>
        private static readonly IList<(LogKey LogKeyFrom, LogKey LogKeyTo, Func<string> ResourceStringFunc)> ChangeStrings = new List<(LogKey, LogKey, Func<string>)>()
        {
            (
                LogKey.VideoStreamingProfileResolutionFrom,
                LogKey.VideoStreamingProfileResolutionTo,
                () => Resources.Log_VideoStreamingProfileChange_Resolution),
            (
                LogKey.VideoStreamingProfileEncodingFrom,
                LogKey.VideoStreamingProfileEncodingTo,
                () => Resources.Log_VideoStreamingProfileChange_Encoding),
            (
                LogKey.VideoStreamingProfileEncoderFrom,
                LogKey.VideoStreamingProfileEncoderTo,
                () => Resources.Log_VideoStreamingProfileChange_Encoder),
            (
                LogKey.VideoStreamingProfileFpsFrom,
                LogKey.VideoStreamingProfileFpsTo,
                () => Resources.Log_VideoStreamingProfileChange_FrameRate),
            (
                LogKey.VideoStreamingProfileCompressionFrom,
                LogKey.VideoStreamingProfileCompressionTo,
                () => Resources.Log_VideoStreamingProfileChange_Compression),
            (
                LogKey.ZipStreamStrengthFrom,
                LogKey.ZipStreamStrengthTo,
                () => Resources.Log_VideoStreamingProfileChange_ZipStreamStrength),
            (
                LogKey.ZipStreamProfileNameFrom,
                LogKey.ZipStreamProfileNameTo,
                () => Resources.Log_VideoStreamingProfileChange_OptimizeForStorage),
            (
                LogKey.VideoStreamingProfileEncodingBackgroundRecordingFrom,
                LogKey.VideoStreamingProfileEncodingBackgroundRecordingTo,
                () => Resources.Log_VideoStreamingProfileChange_StreamParameters)
        };

        /// <summary>
        /// Uses Add, so the dictionary must not already hold any of these three types; each lambda
        /// ignores its second argument and passes only the keys on.
        /// </summary>
        internal static void AddDescriptions(IDictionary<DetailedLogType, LogValue> descriptions)
        {
            descriptions.Add(
                DetailedLogType.VideoStreamingProfileChangeHigh,
                new LogValue((keys, _) => Translate(DetailedLogType.VideoStreamingProfileChangeHigh, keys)));
            descriptions.Add(
                DetailedLogType.VideoStreamingProfileChangeMedium,
                new LogValue((keys, _) => Translate(DetailedLogType.VideoStreamingProfileChangeMedium, keys)));
            descriptions.Add(
                DetailedLogType.VideoStreamingProfileChangeLow,
                new LogValue((keys, _) => Translate(DetailedLogType.VideoStreamingProfileChangeLow, keys)));
        }

        /// <summary>
        /// Example: for the High type with SourceName "Cam1" and only VideoStreamingProfileFpsFrom
        /// = "15" present, the result is the base line followed by one newline and the frame rate
        /// line, filled with "15" and the Unknown text.
        /// </summary>
        internal static string Translate(DetailedLogType detailedLogType, IDictionary<LogKey, string> keys)
        {
            var sb = new StringBuilder();
            // Format argument 0 is the quality level and argument 1 is the source name, or the
            // Unknown text when the log has no source key.
            sb.AppendFormat(
                CultureInfo.CurrentCulture,
                Resources.Log_VideoStreamingProfileChange_Base,
                GetQualityLevelString(detailedLogType),
                keys.TryGetValue(LogKey.SourceName, out var sourceName) ? sourceName : Resources.Unknown);

            // Pairs where neither key is present add nothing, so a log with no change keys yields
            // only the base line.
            foreach (var (logKeyFrom, logKeyTo, resourceStringFunc) in ChangeStrings)
            {
                AppendChangeIfIncluded(logKeyFrom, logKeyTo, resourceStringFunc(), keys, sb);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Any other log type falls back to the Unknown text instead of failing.
        /// </summary>
        private static string GetQualityLevelString(DetailedLogType detailedLogType)
        {
            switch (detailedLogType)
            {
                case DetailedLogType.VideoStreamingProfileChangeHigh: return Resources.High;
                case DetailedLogType.VideoStreamingProfileChangeMedium: return Resources.Medium;
                case DetailedLogType.VideoStreamingProfileChangeLow: return Resources.Low;
                default: return Resources.Unknown;
            }
        }

        private static void AppendChangeIfIncluded(LogKey logKeyFrom, LogKey logKeyTo, string resourceString, IDictionary<LogKey, string> keys, StringBuilder stringBuilder)
        {
            // A pair is skipped only when both keys are missing; if just one is present, the
            // absent side is shown as the Unknown text.
            if (!keys.ContainsKey(logKeyFrom) && !keys.ContainsKey(logKeyTo))
            {
                return;
            }

            // A translation is applied only to a value that is present; a missing value goes
            // straight to the Unknown text and is never translated.
            var hasTranslationFunctionFrom = TryGetTranslationFunc(logKeyFrom, out var fromTranslationFunc);
            var fromKeyValue = keys.TryGetValue(logKeyFrom, out var fromKeyValueString)
                    ? hasTranslationFunctionFrom ? fromTranslationFunc(fromKeyValueString) : fromKeyValueString
                    : Resources.Unknown;

            var hasTranslationFunctionTo = TryGetTranslationFunc(logKeyTo, out var toTranslationFunc);
            var toKeyValue = keys.TryGetValue(logKeyTo, out var toKeyValueString)
                    ? hasTranslationFunctionTo ? toTranslationFunc(toKeyValueString) : toKeyValueString
                    : Resources.Unknown;

            // The newline is put in front of the format so that each change starts its own line
            // after the base line; argument 0 is the old value and argument 1 the new one.
            stringBuilder.AppendFormat(CultureInfo.CurrentCulture, "\n" + resourceString, fromKeyValue, toKeyValue);
        }

        /// <summary>
        /// Only the two zip stream pairs have mappings; every other key gets an identity function
        /// and false, and the caller then uses the raw value.
        /// </summary>
        private static bool TryGetTranslationFunc(LogKey logKey, out Func<string, string> translationFunc)
        {
            if (logKey is LogKey.ZipStreamStrengthFrom or LogKey.ZipStreamStrengthTo)
            {
                translationFunc = GetZipStreamStrengthTranslation;
                return true;
            }

            if (logKey is LogKey.ZipStreamProfileNameFrom or LogKey.ZipStreamProfileNameTo)
            {
                translationFunc = GetZipStreamProfileNameTranslation;
                return true;
            }

            translationFunc = static s => s;
            return false;
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "Classic" shows as Off, "Storage" as On, and any
        /// other value, including a null one, shows as the Unknown text.
        /// </summary>
        private static string GetZipStreamProfileNameTranslation(string input)
        {
            switch (input)
            {
                case "Classic":
                    return Resources.Off;
                case "Storage":
                    return Resources.On;
                default:
                    return Resources.Unknown;
            }
        }

        /// <summary>
        /// Seven exact, case-sensitive names map to their own resource texts; any other value
        /// becomes the Unknown text.
        /// </summary>
        private static string GetZipStreamStrengthTranslation(string input)
        {
            switch (input)
            {
                case "Default":
                    return Resources.ZipStreamStrength_Default;
                case "Off":
                    return Resources.ZipStreamStrength_Off;
                case "Low":
                    return Resources.ZipStreamStrength_Low;
                case "Medium":
                    return Resources.ZipStreamStrength_Medium;
                case "High":
                    return Resources.ZipStreamStrength_High;
                case "Higher":
                    return Resources.ZipStreamStrength_Higher;
                case "Extreme":
                    return Resources.ZipStreamStrength_Extreme;
                default:
                    return Resources.Unknown;
            }
        }
    }
}
