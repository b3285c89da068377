/*
 * Pairs an AccessControlTriggerType value with its localized label so that the trigger types can
 * be listed and shown. The constructor resolves the label once, and both Name and ToString return
 * it unchanged.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.RuleHandling.Triggers;
using static Client.Properties.Resources;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.AccessControl
{
    public class AccessControlTriggerTypeViewModel : ViewModelBase
    {
        private readonly string triggerTypeName;

        public AccessControlTriggerTypeViewModel(AccessControlTriggerType triggerType)
        {
            this.AccessControlTriggerType = triggerType;

            // Only the four listed types get a label. Any other value, including None, makes the
            // constructor throw the exception built by Asserter.FailException, so an instance
            // never exists without a label.
            switch (triggerType)
            {
                case AccessControlTriggerType.DoorAccessed:
                    this.triggerTypeName = AccessControlTriggerDialog_DoorAccessed;
                    break;
                case AccessControlTriggerType.DoorForcedOpen:
                    this.triggerTypeName = AccessControlTriggerDialog_DoorForcedOpen;
                    break;
                case AccessControlTriggerType.DoorOpenTooLong:
                    this.triggerTypeName = AccessControlTriggerDialog_DoorOpenTooLong;
                    break;
                case AccessControlTriggerType.AccessDenied:
                    this.triggerTypeName = AccessControlTriggerDialog_AccessDenied;
                    break;
                default:
                    throw Asserter.FailException("The string representation of this trigger type:{0}, has not been specified", triggerType);
            }
        }

        public AccessControlTriggerType AccessControlTriggerType { get; private set; }

        public string Name => this.triggerTypeName;

        /// <summary>
        /// ToString returns the same label as Name, so text shown from the object itself matches
        /// the Name binding.
        /// </summary>
        public override string ToString()
        {
            return this.triggerTypeName;
        }
    }
}
