/*
 * Models one schema inside a database, holding its tables by name.
 */
using System.Collections.Generic;

namespace DatabaseManagement.Monitoring.Models
{
    public class Schema
    {
        public string Name { get; set; }

        /// <summary>
        /// Starts as an empty list, so tables can be appended straight away.
        /// </summary>
        public IList<Table> Tables { get; set; } = new List<Table>();
    }
}
