// Stand-in for WixToolset.Dtf.WindowsInstaller.Database: tables as lists of records held in memory.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WixToolset.Dtf.WindowsInstaller
{
    public class Database
    {
        public IDictionary<string, List<Record>> Tables { get; } = new Dictionary<string, List<Record>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Understands "SELECT ... FROM Table [WHERE Column = 'value']"; the view's rows are that table's, the
        /// condition compares the row's first field (the key column of the tables the actions read).
        /// </summary>
        public View OpenView(string sql)
        {
            var match = Regex.Match(sql, @"\sFROM\s+`?(\w+)`?(?:\s+WHERE\s+`?\w+`?\s*=\s*'([^']*)')?", RegexOptions.IgnoreCase);
            if (!match.Success)
                throw new ArgumentException("Unsupported query: " + sql, nameof(sql));
            var table = match.Groups[1].Value;
            if (!Tables.TryGetValue(table, out var rows))
                Tables[table] = rows = new List<Record>();
            return new View(rows, match.Groups[2].Success ? match.Groups[2].Value : null);
        }

        public Record CreateRecord(int fieldCount) => new Record(fieldCount);
    }
}
