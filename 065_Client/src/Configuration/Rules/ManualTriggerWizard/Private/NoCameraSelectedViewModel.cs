/*
 * Camera entry used to represent "no camera selected"; it is always built with false as its third
 * base argument.
 */
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    internal class NoCameraSelectedViewModel : CameraViewModel
    {
        public NoCameraSelectedViewModel(int id, string name)
            : base(id, name, false)
        {
        }
    }
}
