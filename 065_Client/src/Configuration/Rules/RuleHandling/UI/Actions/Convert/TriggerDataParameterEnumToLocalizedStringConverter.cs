/*
 * Turns a TriggerDataParameter enum value into the localized label shown in the HTTP notification
 * action dialog. Only five known members map to resource strings. Any other value, and any input
 * that is not that enum, yields Binding.DoNothing, which leaves the bound target as it was.
 * ConvertBack always returns Binding.DoNothing, so the binding never writes back to its source.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Convert
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Client.Properties;

    /// <summary>
    /// <para>
    /// This value converter transforms a <see cref="TriggerDataParameter"/> enum value into a localized string.
    /// </para>
    /// </summary>
    public class TriggerDataParameterEnumToLocalizedStringConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TriggerDataParameter? triggerDataParameter;
            // A type check instead of a cast keeps a null or wrong-typed binding value from
            // throwing inside the binding engine.
            if (value is TriggerDataParameter)
            {
                triggerDataParameter = (TriggerDataParameter)value;
            }
            else
            {
                return Binding.DoNothing;
            }

            switch (triggerDataParameter)
            {
                case TriggerDataParameter.TriggerType:
                    return Resources.HttpNotificationActionDialog_DataAttachmentTriggerType;
                case TriggerDataParameter.SourceId:
                    return Resources.HttpNotificationActionDialog_DataAttachmentSourceId;
                case TriggerDataParameter.SourceName:
                    return Resources.HttpNotificationActionDialog_DataAttachmentSourceName;
                case TriggerDataParameter.TimeUtc:
                    return Resources.HttpNotificationActionDialog_DataAttachmentTimeUtc;
                case TriggerDataParameter.TimeLocal:
                    return Resources.HttpNotificationActionDialog_DataAttachmentTimeLocal;
                default:
                    // Enum members without a label here leave the displayed text unchanged instead
                    // of showing the raw enum name.
                    return Binding.DoNothing;
            }
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
