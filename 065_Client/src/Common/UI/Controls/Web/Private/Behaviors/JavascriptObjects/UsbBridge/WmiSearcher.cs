/*
 * Runs a WMI query and yields each result row as a map from property name to its value as text,
 * with null values turned into empty strings.
 */
using System.Collections.Generic;
using System.Management;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.UsbBridge
{
    public class WmiSearcher : IWmiSearcher
    {
        public IEnumerable<IReadOnlyDictionary<string, string>> FindAll(string queryString)
        {
            // The query runs on first enumeration, and the searcher is disposed when enumeration
            // finishes.
            using var searcher = new ManagementObjectSearcher(queryString);
            foreach (ManagementBaseObject item in searcher.Get())
            {
                var map = new Dictionary<string, string>();

                foreach (PropertyData prop in item.Properties)
                    map.Add(prop.Name, prop.Value?.ToString() ?? string.Empty);

                yield return map;
            }
        }
    }
}
