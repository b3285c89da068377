/*
 * Groups the per-setting capability descriptions of one camera image. Each of its ten properties
 * has a same-named value in ImageSettingsDO. The five int? settings pair with IntegerCapabilityDO,
 * the three bool? settings with BoolCapabilityDO, and the two SelectableStringDO settings with
 * SelectableStringCapabilityDO. ConfigureImage takes the instance from the loaded
 * ImageConfigurationDO and passes it to the editor and back with a reverted write.
 */
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    /// <summary>
    /// Being a DependencyObject, every property is a dependency property that WPF bindings can
    /// observe; no defaults are registered, so each capability is null until assigned.
    /// </summary>
    public class ImageCapabilitiesDO : DependencyObject
    {
        /// <summary>
        /// The four level settings that are numeric, brightness, colour level, contrast and dynamic
        /// contrast level, each carry an IntegerCapabilityDO with a min, max and length limit.
        /// </summary>
        public static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness", typeof(IntegerCapabilityDO), typeof(ImageCapabilitiesDO));

        public static readonly DependencyProperty ColorLevelProperty =
            DependencyProperty.Register("ColorLevel", typeof(IntegerCapabilityDO), typeof(ImageCapabilitiesDO));

        public static readonly DependencyProperty ContrastProperty =
            DependencyProperty.Register("Contrast", typeof(IntegerCapabilityDO), typeof(ImageCapabilitiesDO));

        public static readonly DependencyProperty DynamicContrastLevelProperty =
            DependencyProperty.Register("DynamicContrastLevel", typeof(IntegerCapabilityDO), typeof(ImageCapabilitiesDO));

        /// <summary>
        /// ImageRotation and WhiteBalance use a SelectableStringCapabilityDO, whose list of
        /// SelectableStringDO entries holds the choices for that setting.
        /// </summary>
        public static readonly DependencyProperty ImageRotationProperty =
            DependencyProperty.Register("ImageRotation", typeof(SelectableStringCapabilityDO), typeof(ImageCapabilitiesDO));

        /// <summary>
        /// The three enable flags use BoolCapabilityDO, pairing the support and read-only flags
        /// with strings for each state.
        /// </summary>
        public static readonly DependencyProperty IsBacklightCompensationEnabledProperty =
            DependencyProperty.Register("IsBacklightCompensationEnabled", typeof(BoolCapabilityDO), typeof(ImageCapabilitiesDO));

        public static readonly DependencyProperty IsDynamicContrastEnabledProperty =
            DependencyProperty.Register("IsDynamicContrastEnabled", typeof(BoolCapabilityDO), typeof(ImageCapabilitiesDO));

        public static readonly DependencyProperty IsMirrorImageEnabledProperty =
            DependencyProperty.Register("IsMirrorImageEnabled", typeof(BoolCapabilityDO), typeof(ImageCapabilitiesDO));

        /// <summary>
        /// Sharpness is declared apart from the other numeric capabilities but uses the same
        /// IntegerCapabilityDO type.
        /// </summary>
        public static readonly DependencyProperty SharpnessProperty =
            DependencyProperty.Register("Sharpness", typeof(IntegerCapabilityDO), typeof(ImageCapabilitiesDO));

        public static readonly DependencyProperty WhiteBalanceProperty =
            DependencyProperty.Register("WhiteBalance", typeof(SelectableStringCapabilityDO), typeof(ImageCapabilitiesDO));

        /// <summary>
        /// Callers read each property without a null check in the code shown, so a capability left
        /// unset yields null rather than an empty description.
        /// </summary>
        public IntegerCapabilityDO Brightness
        {
            get { return (IntegerCapabilityDO)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }

        public IntegerCapabilityDO ColorLevel
        {
            get { return (IntegerCapabilityDO)GetValue(ColorLevelProperty); }
            set { SetValue(ColorLevelProperty, value); }
        }

        public IntegerCapabilityDO Contrast
        {
            get { return (IntegerCapabilityDO)GetValue(ContrastProperty); }
            set { SetValue(ContrastProperty, value); }
        }

        public IntegerCapabilityDO DynamicContrastLevel
        {
            get { return (IntegerCapabilityDO)GetValue(DynamicContrastLevelProperty); }
            set { SetValue(DynamicContrastLevelProperty, value); }
        }

        public SelectableStringCapabilityDO ImageRotation
        {
            get { return (SelectableStringCapabilityDO)GetValue(ImageRotationProperty); }
            set { SetValue(ImageRotationProperty, value); }
        }

        public BoolCapabilityDO IsBacklightCompensationEnabled
        {
            get { return (BoolCapabilityDO)GetValue(IsBacklightCompensationEnabledProperty); }
            set { SetValue(IsBacklightCompensationEnabledProperty, value); }
        }

        public BoolCapabilityDO IsDynamicContrastEnabled
        {
            get { return (BoolCapabilityDO)GetValue(IsDynamicContrastEnabledProperty); }
            set { SetValue(IsDynamicContrastEnabledProperty, value); }
        }

        public BoolCapabilityDO IsMirrorImageEnabled
        {
            get { return (BoolCapabilityDO)GetValue(IsMirrorImageEnabledProperty); }
            set { SetValue(IsMirrorImageEnabledProperty, value); }
        }

        public IntegerCapabilityDO Sharpness
        {
            get { return (IntegerCapabilityDO)GetValue(SharpnessProperty); }
            set { SetValue(SharpnessProperty, value); }
        }

        public SelectableStringCapabilityDO WhiteBalance
        {
            get { return (SelectableStringCapabilityDO)GetValue(WhiteBalanceProperty); }
            set { SetValue(WhiteBalanceProperty, value); }
        }
    }
}
