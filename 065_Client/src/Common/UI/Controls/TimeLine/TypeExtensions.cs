/*
 * Maps the streaming event types and quality levels to localized display strings from the project
 * resources. Event type External and quality level External share one string, and
 * QualityLevel.Unknown shows as an empty string. Any value not listed throws
 * ArgumentOutOfRangeException, so a new enum member needs a case here before it can be displayed.
 */
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls.TimeLine
{
    public static class TypeExtensions
    {
        public static string GetEventTypeName(this EventType type)
        {
            switch (type)
            {
                case EventType.External:
                    return Properties.Resources.External;
                case EventType.FailOver:
                    return Properties.Resources.Failover;
                case EventType.Event:
                    return Properties.Resources.Event;
                case EventType.Motion:
                    return Properties.Resources.Motion;
                case EventType.Manual:
                    return Properties.Resources.Manual;
                case EventType.Continuous:
                    return Properties.Resources.Continuous;
                case EventType.Object:
                    return Properties.Resources.Object;
                default:
                    // Values outside the seven handled types, including undefined casts, end here.
                    throw new System.ArgumentOutOfRangeException(nameof(type));
            }
        }

        public static string GetQualityLevelName(this QualityLevel quality)
        {
            switch (quality)
            {
                case QualityLevel.High:
                    return Properties.Resources.QualityLevelHigh;
                case QualityLevel.Medium:
                    return Properties.Resources.QualityLevelMedium;
                case QualityLevel.Low:
                    return Properties.Resources.QualityLevelLow;
                case QualityLevel.External:
                    return Properties.Resources.External;
                case QualityLevel.Unknown:
                    // Unknown quality gets no label rather than an exception.
                    return string.Empty;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(quality));
            }
        }
    }
}
