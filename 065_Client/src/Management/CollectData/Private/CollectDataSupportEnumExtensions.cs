using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Management.CollectData.Private
{
    /// <summary>
    /// Extensions for Enum CollectDataSupport
    /// </summary>
    public static class CollectDataSupportEnumExtensions
    {
        /// <summary>
        /// Find all flags on the enum
        /// </summary>
        public static IEnumerable<CollectDataSupport> GetFlags(this CollectDataSupport e)
        {
            // Includes None, because HasFlag with a zero value is always true. A defined combined
            // value appears only when all its bits are set.
            return Enum.GetValues(e.GetType()).Cast<Enum>().Where(e.HasFlag).Cast<CollectDataSupport>();
        }
    }
}
