/*
 * Common base for the parameter editors, holding the ParameterBase model being edited and the
 * label text shown for it.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    using Telvonex.UI.Mvvm;

    public abstract class ComponentTriggerParameterViewModelBase : ViewModelBase
    {
        protected ComponentTriggerParameterViewModelBase()
        {
        }

        public ParameterBase Parameter
        {
            get;
            set;
        }

        public string InfoText { get; set; }
    }
}
