// Stand-in for WixToolset.Dtf.WindowsInstaller.Record: numbered fields (1..n) and field 0 as the format string.
using System;
using System.Collections.Generic;
using System.IO;

namespace WixToolset.Dtf.WindowsInstaller
{
    public class Record : IDisposable
    {
        private readonly Dictionary<int, object> fields = new Dictionary<int, object>();

        public Record()
        {
        }

        public Record(int fieldCount)
        {
            FieldCount = fieldCount;
        }

        public int FieldCount { get; }

        public string FormatString
        {
            get => GetString(0);
            set => fields[0] = value;
        }

        public void SetString(int field, string value) => fields[field] = value;

        public void SetInteger(int field, int value) => fields[field] = value;

        public string GetString(int field) => fields.TryGetValue(field, out var value) ? Convert.ToString(value) : string.Empty;

        /// <summary>Reads the file into the field (a stream column, e.g. Binary.Data).</summary>
        public void SetStream(int field, string filePath) => fields[field] = File.ReadAllBytes(filePath);

        /// <summary>Writes the field's stream into the file.</summary>
        public void GetStream(int field, string filePath) => File.WriteAllBytes(filePath, (byte[])fields[field]);

        public void Dispose()
        {
        }
    }
}
