/*
 * Immutable snapshot of remote-access usage. It holds the service level and its address, the data
 * left against the data maximum, the overage used against the overage maximum, whether overage is
 * activated, whether data is unlimited, and a connection type per server. The constructor sets
 * every value once, and nothing here derives or checks one value from another.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.RemoteAccess
{
    public class RemoteAccessUsage
    {
        public RemoteAccessUsage(string serviceLevel,
                                 IReadOnlyDictionary<ServerId, RemoteAccessConnectionType> connectionTypes,
                                 int dataLeft,
                                 int maximumData,
                                 bool isUnlimited,
                                 int usedOverage,
                                 int maximumOverage,
                                 bool isOverageActivated,
                                 string serviceLevelAddress)
        {
            this.ServiceLevel = serviceLevel;
            // The dictionary reference is stored exactly as passed, so readers see the caller's
            // instance and any entries it holds.
            this.ConnectionTypes = connectionTypes;
            this.DataLeft = dataLeft;
            this.MaximumData = maximumData;
            // IsUnlimited is stored independently of DataLeft and MaximumData; this class does not
            // force those counts to agree with the flag.
            this.IsUnlimited = isUnlimited;
            this.UsedOverage = usedOverage;
            this.MaximumOverage = maximumOverage;
            this.IsOverageActivated = isOverageActivated;
            this.ServiceLevelAddress = serviceLevelAddress;
        }

        public string ServiceLevel { get; }

        public int MaximumData { get; }
        
        public int DataLeft { get; }
        
        public int UsedOverage { get; }
        
        public int MaximumOverage { get; }
        public bool IsOverageActivated { get; }
        public IReadOnlyDictionary<ServerId, RemoteAccessConnectionType> ConnectionTypes { get; }

        public string ServiceLevelAddress { get; }
        
        /// <summary>
        /// Determines if the service level has unlimited data.
        /// </summary>
        public bool IsUnlimited { get; }
    }
}
