/*
 * Holds one external event source row and offers its four values to list filtering.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.ExternalEventManagement
{
    public class ExternalEventSourceModel : IFilterable
    {
        public string Name { get; set; }
        public int ApiKey { get; set; }
        public string View { get; set; }
        public string Server { get; set; }

        public object[] GetFilterableObjects()
        {
            // ApiKey is boxed as an int; the strings may be null.
            return new object[] { Name, ApiKey, View, Server };
        }
    }
}
