/*
 * Describes a tablespace by name and location, with its size as a long.
 */
namespace DatabaseManagement.Monitoring.Models
{
    public class Tablespace
    {
        public string Name { get; set; }

        public string Location { get; set; }

        public long Size { get; set; }
    }
}
