using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    /// <summary>
    /// ViewModel for trigger types of access control events.
    /// </summary>
    public class AccessControlTriggerTypeViewModel : ViewModelBase
    {
        /// <summary>
        /// Members
        /// </summary>
        private readonly string triggerTypeName;

        /// <summary>
        /// Initializes a new instance of the AccessControlTriggerTypeViewModel.
        /// </summary>
        public AccessControlTriggerTypeViewModel(AccessControlTriggerType triggerType)
        {
            AccessControlTriggerType = triggerType;

            // The display name is resolved from resources once, at construction, and never changes
            // afterwards.
            switch (triggerType)
            {
                case AccessControlTriggerType.DoorAccessed:
                    triggerTypeName = Resources.AccessControlTriggerDialog_DoorAccessed;
                    break;
                case AccessControlTriggerType.DoorForcedOpen:
                    triggerTypeName = Resources.AccessControlTriggerDialog_DoorForcedOpen;
                    break;
                case AccessControlTriggerType.DoorOpenTooLong:
                    triggerTypeName = Resources.AccessControlTriggerDialog_DoorOpenTooLong;
                    break;
                case AccessControlTriggerType.AccessDenied:
                    triggerTypeName = Resources.AccessControlTriggerDialog_AccessDenied;
                    break;
                default:
                    // Any enum value without a case, including an undefined value cast to the
                    // enum, throws here. A new trigger type needs both a case and a resource
                    // string.
                    throw Asserter.FailException("The string representation of this trigger type:{0}, has not been specified", triggerType);
            }
        }

        /// <summary>
        /// Returns the access control trigger type.
        /// </summary>
        public AccessControlTriggerType AccessControlTriggerType { get; private set; }

        /// <summary>
        /// Returns the access control trigger type name.
        /// </summary>
        public string Name { get { return triggerTypeName; } }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        public override string ToString()
        {
            // Returning the localized name lets a list that shows this object without a template
            // display readable text.
            return triggerTypeName;
        }
    }
}
