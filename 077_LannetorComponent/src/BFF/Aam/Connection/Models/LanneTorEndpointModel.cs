/*
 * Holds a single endpoint URL string, with no validation or other behavior.
 */
using Lannetor.Component.Core.AamConnection;

namespace Lannetor.Component.BFF.Aam.Connection.Models{ 
    public class LanneTorEndpointModel
    {
        public string Url { get; set; }
    }
}
