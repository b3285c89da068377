/*
 * Wraps an AccessControlDoor so lists can show its name and be matched by its token. The door must
 * not be null, because Name and Token read straight from it.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public class AccessControlDoorViewModel : ViewModelBase
    {
        #region Constructor

        public AccessControlDoorViewModel(AccessControlDoor door)
        {
            Door = door;
        }

        #endregion

        #region Properties

        public AccessControlDoor Door
        {
            get;
            private set;
        }

        public string Name
        {
            get { return Door.Name; }
        }

        public string Token
        {
            get { return Door.Token; }
        }

        #endregion
    }
}
