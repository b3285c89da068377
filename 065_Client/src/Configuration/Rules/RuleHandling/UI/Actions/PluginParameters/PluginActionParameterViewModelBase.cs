/*
 * Common base for parameter view models, holding the wrapped parameter, whose id keys saved
 * values, and a label text.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
{
    using Telvonex.UI.Mvvm;

    public abstract class PluginActionParameterViewModelBase : ViewModelBase
    {
        public ParameterBase Parameter { get; set; }

        public string InfoText { get; set; }
    }
}
