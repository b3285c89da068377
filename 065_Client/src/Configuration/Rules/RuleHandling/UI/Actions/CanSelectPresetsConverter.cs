using System;
using System.Globalization;
using System.Windows.Data;
using Client.Common.Cameras.Data;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Converter used to determine whether the user can select a PTZ Preset for a DO Action or not. It should not be
    /// possible for the user to select a preset if he has not selected the checkbox or if the selected camera does
    /// not support PTZ.
    /// </summary>
    public class CanSelectPresetsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts<br/> 1. Checkbox value<br/>2. Selected camera<br/>to a boolean indicating whether the user can select preset.
        /// </summary>
        /// <param name="values">Checkbox value and selected camera</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply exactly two values, the checkbox state first and the
            // selected camera second. Any other count throws.
            if (values.Length != 2)
            {
                throw new ArgumentException("values has the wrong length");
            }

            // A wrong type or an unset value becomes null here and disables preset selection.
            var hasCheckbox = values[0] as bool?;
            var cam = values[1] as CameraModel;

            // All conditions must hold. For example, a ticked box with a camera that has 0 presets
            // gives false, and so does an unticked box with a camera that has 3.
            if (hasCheckbox != null && cam != null && hasCheckbox.Value && cam.PtzPresets.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
