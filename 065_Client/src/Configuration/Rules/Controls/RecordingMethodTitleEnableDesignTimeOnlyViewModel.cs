/*
 * Sample data for the designer. It passes a fresh RuleStateViewModel to the base constructor, then
 * sets a title, raises the not-supported flag, and builds a two-paragraph tooltip from two format
 * strings using example camera names.
 */
using System;
using System.Globalization;
using Client.Properties;

namespace Client.Configuration.Rules.Controls
{
    public class RecordingMethodTitleEnableDesignTimeOnlyViewModel : RecordingMethodTitleEnableViewModel
    {
        public RecordingMethodTitleEnableDesignTimeOnlyViewModel()
            : base(new RuleStateViewModel())
        {
            Title = Resources.MotionDetection;
            ShowMotionNotSupported = true;
            ObjectNotSupportedToolTipText = string.Format(CultureInfo.CurrentCulture,
                    Resources.RecordingMethod_ObjectNotSupported_FirmwareTooLow, "Camera 1, Camera 2") +
                Environment.NewLine + Environment.NewLine + string.Format(CultureInfo.CurrentCulture,
                    Resources.RecordingMethod_ObjectNotSupported_MultiSensorCamera, "Camera 3");
            // These assignments go through the getter to the instance created in the base call
            // above.
            RuleStateViewModel.IsRuleEnabled = true;
            RuleStateViewModel.IsConfigurable = true;
        }
    }
}
