/*
 * Records a table's name with its row count, a 64-bit long.
 */
namespace DatabaseManagement.Monitoring.Models
{
    public class Table
    {
        public string Name { get; set; }

        public long RowCount { get; set; }
    }
}
