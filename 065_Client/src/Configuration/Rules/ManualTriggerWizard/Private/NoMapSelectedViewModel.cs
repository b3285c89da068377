/*
 * Map entry used to represent "no map selected"; the constructor only forwards the id and name.
 */
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;
namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    internal class NoMapSelectedViewModel : BindableMapViewModel
    {
        public NoMapSelectedViewModel(int id, string name)
            : base(id, name)
        {
        }
    }
}
