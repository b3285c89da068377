using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Cloud.Onboarding.Events
{
    /// <summary>
    /// A cloud connection switch of the server changed state.
    /// </summary>
    [DataContract]
    public class OnboardingToggleStatusChangedEventArgs : ServerEventArgs
    {
    }
}
