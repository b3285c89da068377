// Stand-in for WixToolset.Dtf.WindowsInstaller.View over one in-memory table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WixToolset.Dtf.WindowsInstaller
{
    public class View : IDisposable
    {
        private readonly List<Record> rows;
        private readonly string key;
        private IEnumerator<Record> results;

        internal View(List<Record> rows, string key)
        {
            this.rows = rows;
            this.key = key;
        }

        public void Execute() => results = rows.Where(row => key == null || row.GetString(1) == key).ToList().GetEnumerator();

        /// <summary>The next row, or null after the last.</summary>
        public Record Fetch() => results != null && results.MoveNext() ? results.Current : null;

        public void Modify(ViewModifyMode mode, Record record)
        {
            if (results == null)
                throw new InvalidOperationException("The view must be executed before it is modified.");
            rows.Add(record);
        }

        public void Dispose()
        {
        }
    }
}
