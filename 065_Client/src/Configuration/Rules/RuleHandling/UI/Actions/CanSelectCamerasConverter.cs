using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Converter used to set whether the user should be able to select a cammer in the action. It is dependent on 
    /// whether the user has clicked on the camera specific checkbox as well as whether he has chosen a specific 
    /// event.
    /// </summary>
    public class CanSelectCamerasConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts<br/> 1. Checked effect<br/>2. Camera Name<br/> to a bool indicating whether the user can select camera
        /// </summary>
        /// <param name="values">Checked value and camera name</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply exactly two values, the checkbox state first and the camera
            // name second. Any other count throws.
            if (values.Length != 2)
            {
                throw new ArgumentException("values has the wrong length");
            }

            // A wrong type or an unset value becomes null here and counts as unticked or as no
            // name.
            var boolValue = values[0] as bool?;
            var camName = values[1] as string;

            // A non-empty name enables selection whatever the checkbox says. Otherwise only a box
            // that is true enables it; false, indeterminate and null give false.
            if (camName != null && !string.IsNullOrEmpty(camName))
            {
                return true;
            }
            if (boolValue.HasValue && boolValue.Value)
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
