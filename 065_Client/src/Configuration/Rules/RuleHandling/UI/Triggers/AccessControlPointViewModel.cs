using Client.Configuration.Rules.RuleHandling.Data;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    /// <summary>
    /// ViewModel for the access control point.
    /// </summary>
    public class AccessControlPointViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the AccessControlPointViewModel.
        /// </summary>
        public AccessControlPointViewModel(AccessControlPoint accessPoint)
        {
            // Name, Token and DisplayName read through to this object on every access without a
            // null check. A null access point makes them throw, and nothing here raises change
            // notification if its values change.
            AccessPoint = accessPoint;
        }

        /// <summary>
        /// Returns the access control point.
        /// </summary>
        public AccessControlPoint AccessPoint { get; private set; }

        /// <summary>
        /// Returns the name of the access control point.
        /// </summary>
        public string Name { get { return AccessPoint.Name; } }

        /// <summary>
        /// Returns the token of the access control point.
        /// </summary>
        public string Token { get { return AccessPoint.Token; } }

        /// <summary>
        /// Returns the display name of the access control point.
        /// </summary>
        public string DisplayName { get { return AccessPoint.DisplayName; } }
    }
}
