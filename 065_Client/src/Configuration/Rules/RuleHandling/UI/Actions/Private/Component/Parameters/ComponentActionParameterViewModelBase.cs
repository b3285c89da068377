/*
 * Common base for parameter view models, holding the parameter being edited and its label text.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    using Telvonex.UI.Mvvm;

    public abstract class ComponentActionParameterViewModelBase : ViewModelBase
    {
        public ParameterBase Parameter { get; set; }

        public string InfoText { get; set; }
    }
}
