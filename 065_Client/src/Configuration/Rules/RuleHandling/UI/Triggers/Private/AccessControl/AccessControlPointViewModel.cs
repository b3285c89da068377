/*
 * Wraps an AccessControlPoint for the access-control trigger editor and exposes its name, token
 * and display name, each read from the wrapped point whenever it is requested.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.AccessControl
{
    public class AccessControlPointViewModel : ViewModelBase
    {
        public AccessControlPointViewModel(AccessControlPoint accessPoint)
        {
            this.AccessPoint = accessPoint;
        }

        public AccessControlPoint AccessPoint { get; private set; }

        public string Name => this.AccessPoint.Name;
        public string Token => this.AccessPoint.Token;
        public string DisplayName => this.AccessPoint.DisplayName;
    }
}
