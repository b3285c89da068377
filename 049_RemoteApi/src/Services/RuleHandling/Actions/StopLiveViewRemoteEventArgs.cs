using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Event arguments telling that a live view action stopped, so the hotspots it filled are released.
    /// </summary>
    [DataContract]
    public class StopLiveViewRemoteEventArgs : ServerEventArgs
    {
        public StopLiveViewRemoteEventArgs(string actionId)
        {
            ActionId = actionId;
        }

        /// <summary>The id of the live view action that stopped.</summary>
        [DataMember]
        public string ActionId { get; set; }
    }
}
