/*
 * Models a named database and the schemas found in it, as a tree.
 */
using System.Collections.Generic;

namespace DatabaseManagement.Monitoring.Models
{
    public class Database
    {
        public string Name { get; set; }

        /// <summary>
        /// Starts as an empty list, so schemas can be added without creating one first.
        /// </summary>
        public IList<Schema> Schemas { get; set; } = new List<Schema>();
    }
}
