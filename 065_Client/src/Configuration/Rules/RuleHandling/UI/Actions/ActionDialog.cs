using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Client.Common.RenderWindow;
using Client.Configuration.Rules.RuleHandling.Data.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Base for rule action dialogs. Each subclass exposes its own action model through Action.
    /// </summary>
    public abstract class ActionDialog : ChromeWindow
    {
        /// <summary>
        /// The dialog's OK; each dialog binds it to its own handlers.
        /// </summary>
        public static readonly RoutedCommand OkCommand = new RoutedCommand(nameof(OkCommand), typeof(ActionDialog));

        public abstract ActionModel Action { get; set; }

        public ServerId ServerId { get; set; }
    }
}
