/*
 * View model for the recording-method title row. It keeps the RuleStateViewModel it was built with
 * and three notifying properties that are stored through ViewModelBase's keyed Get and Set.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.Controls
{
    public class RecordingMethodTitleEnableViewModel : ViewModelBase
    {
        public RecordingMethodTitleEnableViewModel(RuleStateViewModel ruleStateViewModel)
        {
            RuleStateViewModel = ruleStateViewModel;
        }

        /// <summary>
        /// Get-only and assigned once in the constructor, so the reference stays fixed while its
        /// contents may change.
        /// </summary>
        public RuleStateViewModel RuleStateViewModel { get; }

        public string Title
        {
            // The getter and setter must use the same string key, or they will read and write
            // different slots.
            get { return Get<string>("Title"); }
            set { Set(value, "Title"); }
        }

        public bool ShowMotionNotSupported
        {
            get { return Get<bool>("ShowMotionNotSupported"); }
            set { Set(value, "ShowMotionNotSupported"); }
        }

        public string ObjectNotSupportedToolTipText
        {
            get { return Get<string>("ObjectNotSupportedToolTipText"); }
            set { Set(value, "ObjectNotSupportedToolTipText"); }
        }
    }
}
