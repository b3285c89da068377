using System;
using System.Collections.Generic;
using System.Management;
using Telvonex.Core.Logging;

namespace CA.Core.OS
{
    /// <summary>Reads one property of the instances of a WMI class.</summary>
    public class ManagementObjectQuery<T>
    {
        private readonly string className;
        private readonly string propertyName;

        public ManagementObjectQuery(string className, string propertyName)
        {
            this.className = className;
            this.propertyName = propertyName;
        }

        /// <summary>
        /// The property of every instance matching the condition (a WQL WHERE clause; null or empty for all), or
        /// null when the query fails, e.g. where WMI is not available.
        /// </summary>
        public IList<T> TryGet(string condition = null)
        {
            var query = $"SELECT {propertyName} FROM {className}" + (string.IsNullOrEmpty(condition) ? string.Empty : " WHERE " + condition);
            try
            {
                var values = new List<T>();
                using (var searcher = new ManagementObjectSearcher(query))
                using (var results = searcher.Get())
                {
                    foreach (var result in results)
                    {
                        using (result)
                        {
                            var value = result[propertyName];
                            values.Add(value == null ? default(T) : (T)value);
                        }
                    }
                }

                return values;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("WMI query '{0}' failed: {1}", query, e.Message);
                return null;
            }
        }
    }
}
