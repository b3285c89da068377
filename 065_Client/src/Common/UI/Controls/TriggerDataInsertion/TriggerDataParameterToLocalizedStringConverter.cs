/*
 * Turns a TriggerDataParameter value into a display string for WPF bindings by mapping each known
 * member to a string resource. The conversion is one-way. Any input it can't map yields
 * Binding.DoNothing, which leaves the bound target unchanged.
 */
namespace Client.Common.UI.Controls.TriggerDataInsertion
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converts TriggerDataParameter enum values to its description. (exists as a UI representation of an enum)
    /// </summary>
    public class TriggerDataParameterToLocalizedStringConverter : IValueConverter
    {
        /// <summary>
        /// Returns the resource string for the enum value. The culture argument is not used, so the
        /// text depends only on how the resources resolve themselves.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TriggerDataParameter enumValue;
            // A null or non-enum value fails this pattern match and is ignored rather than shown
            // as empty text.
            if (value is TriggerDataParameter triggerParamEnum)
            {
                enumValue = triggerParamEnum;
            }
            else
            {
                return Binding.DoNothing;
            }

            // Each case maps one member to one resource. Adding a member to the enum requires a
            // case here before it can be displayed.
            switch (enumValue)
            {
                case TriggerDataParameter.TriggerType:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentTriggerType;
                case TriggerDataParameter.SourceId:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentSourceId;
                case TriggerDataParameter.SourceName:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentSourceName;
                case TriggerDataParameter.TimeUtc:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentTimeUtc;
                case TriggerDataParameter.TimeLocal:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentTimeLocal;
                case TriggerDataParameter.ServerId:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentServerId;
                case TriggerDataParameter.DeviceId:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentDeviceId;
                case TriggerDataParameter.CameraId:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentCameraId;
                case TriggerDataParameter.CameraSnapshot:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentCameraSnapshot;
                case TriggerDataParameter.EventName:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentEventName;
                case TriggerDataParameter.EventState:
                    return Properties.Resources.HttpNotificationActionDialog_DataAttachmentEventState;
                // Members without a case, and integers cast to the enum outside its defined
                // members, end up here.
                default:
                    return Binding.DoNothing;
            }
        }

        /// <summary>
        /// Returning DoNothing means a two-way binding never writes the displayed text back to the
        /// source property.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
