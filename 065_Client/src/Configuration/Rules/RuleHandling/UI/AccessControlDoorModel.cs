/*
 * View-model wrapper exposing an access control door's name and token for binding, read through
 * from the wrapped door.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.RuleHandling.UI
{
    public class AccessControlDoorModel : Notifier
    {
        public AccessControlDoorModel(AccessControlDoor door)
        {
            Door = door;
        }

        public AccessControlDoor Door { get; private set; }

        public string Name => Door.Name;

        public string Token => Door.Token;
    }
}
