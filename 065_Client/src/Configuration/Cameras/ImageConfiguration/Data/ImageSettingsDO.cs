/*
 * Holds the value of each camera image setting as a dependency property. The numeric and flag
 * settings are nullable, and the rotation and white balance settings are SelectableStringDO
 * references. Clone builds the snapshot that ConfigureImage keeps as OriginalSettings before the
 * editor opens. Equals compares all ten settings field by field.
 */
using System;
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    /// <summary>
    /// Implements ICloneable and IEquatable so a loaded instance can be copied before editing and
    /// compared afterwards.
    /// </summary>
    public class ImageSettingsDO : DependencyObject, ICloneable, IEquatable<ImageSettingsDO>
    {
        /// <summary>
        /// Nullable types let a setting hold no value; with no registered default, every int? and
        /// bool? setting starts as null.
        /// </summary>
        public static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness", typeof(int?), typeof(ImageSettingsDO));

        public static readonly DependencyProperty ColorLevelProperty =
            DependencyProperty.Register("ColorLevel", typeof(int?), typeof(ImageSettingsDO));

        public static readonly DependencyProperty ContrastProperty =
            DependencyProperty.Register("Contrast", typeof(int?), typeof(ImageSettingsDO));

        public static readonly DependencyProperty DynamicContrastLevelProperty =
            DependencyProperty.Register("DynamicContrastLevel", typeof(int?), typeof(ImageSettingsDO));

        /// <summary>
        /// ImageRotation and WhiteBalance are object references, which affects both Clone and
        /// Equals below.
        /// </summary>
        public static readonly DependencyProperty ImageRotationProperty =
            DependencyProperty.Register("ImageRotation", typeof(SelectableStringDO), typeof(ImageSettingsDO));

        public static readonly DependencyProperty IsBacklightCompensationEnabledProperty =
            DependencyProperty.Register("IsBacklightCompensationEnabled", typeof(bool?), typeof(ImageSettingsDO));

        public static readonly DependencyProperty IsDynamicContrastEnabledProperty =
            DependencyProperty.Register("IsDynamicContrastEnabled", typeof(bool?), typeof(ImageSettingsDO));

        public static readonly DependencyProperty IsMirrorImageEnabledProperty =
            DependencyProperty.Register("IsMirrorImageEnabled", typeof(bool?), typeof(ImageSettingsDO));

        public static readonly DependencyProperty SharpnessProperty =
            DependencyProperty.Register("Sharpness", typeof(int?), typeof(ImageSettingsDO));

        public static readonly DependencyProperty WhiteBalanceProperty =
            DependencyProperty.Register("WhiteBalance", typeof(SelectableStringDO), typeof(ImageSettingsDO));

        public int? Brightness
        {
            get { return (int?)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }

        public int? ColorLevel
        {
            get { return (int?)GetValue(ColorLevelProperty); }
            set { SetValue(ColorLevelProperty, value); }
        }

        public int? Contrast
        {
            get { return (int?)GetValue(ContrastProperty); }
            set { SetValue(ContrastProperty, value); }
        }

        public int? DynamicContrastLevel
        {
            get { return (int?)GetValue(DynamicContrastLevelProperty); }
            set { SetValue(DynamicContrastLevelProperty, value); }
        }

        public SelectableStringDO ImageRotation
        {
            get { return (SelectableStringDO)GetValue(ImageRotationProperty); }
            set { SetValue(ImageRotationProperty, value); }
        }

        public bool? IsBacklightCompensationEnabled
        {
            get { return (bool?)GetValue(IsBacklightCompensationEnabledProperty); }
            set { SetValue(IsBacklightCompensationEnabledProperty, value); }
        }

        public bool? IsDynamicContrastEnabled
        {
            get { return (bool?)GetValue(IsDynamicContrastEnabledProperty); }
            set { SetValue(IsDynamicContrastEnabledProperty, value); }
        }

        public bool? IsMirrorImageEnabled
        {
            get { return (bool?)GetValue(IsMirrorImageEnabledProperty); }
            set { SetValue(IsMirrorImageEnabledProperty, value); }
        }

        public int? Sharpness
        {
            get { return (int?)GetValue(SharpnessProperty); }
            set { SetValue(SharpnessProperty, value); }
        }

        public SelectableStringDO WhiteBalance
        {
            get { return (SelectableStringDO)GetValue(WhiteBalanceProperty); }
            set { SetValue(WhiteBalanceProperty, value); }
        }

        /// <summary>
        /// Copies each of the ten properties into a new instance. The eight nullable values are
        /// copied by value, while ImageRotation and WhiteBalance still point at the same
        /// SelectableStringDO objects, which are immutable from outside since their setters are
        /// private.
        /// </summary>
        public object Clone()
        {
            return new ImageSettingsDO
            {
                Brightness = Brightness,
                ColorLevel = ColorLevel,
                Contrast = Contrast,
                DynamicContrastLevel = DynamicContrastLevel,
                ImageRotation = ImageRotation,
                IsBacklightCompensationEnabled = IsBacklightCompensationEnabled,
                IsDynamicContrastEnabled = IsDynamicContrastEnabled,
                IsMirrorImageEnabled = IsMirrorImageEnabled,
                Sharpness = Sharpness,
                WhiteBalance = WhiteBalance
            };
        }

        /// <summary>
        /// Returns false for null. Otherwise all ten properties must match, with no early exit on
        /// the first difference beyond the short-circuit of the chain.
        /// </summary>
        public bool Equals(ImageSettingsDO other)
        {
            if (other == null)
            {
                return false;    
            }
            // Nullable comparisons are true when both sides are null or both hold equal values, so
            // null equals null but null does not equal 0. The two SelectableStringDO properties
            // are compared with ==, and no operator is declared on that type, so they match only
            // when both point to the same object.
            return other.Brightness == Brightness && other.ColorLevel == ColorLevel &&
                   other.Contrast == Contrast && other.DynamicContrastLevel == DynamicContrastLevel &&
                   other.ImageRotation == ImageRotation && other.IsBacklightCompensationEnabled == IsBacklightCompensationEnabled &&
                   other.IsDynamicContrastEnabled == IsDynamicContrastEnabled && other.IsMirrorImageEnabled == IsMirrorImageEnabled &&
                   other.Sharpness == Sharpness && other.WhiteBalance == WhiteBalance;

        }
    }
}
