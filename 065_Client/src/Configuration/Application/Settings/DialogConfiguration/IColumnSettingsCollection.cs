/*
 * Enumerable collection of column settings. Columns are registered with a default width and
 * visibility and looked up by name.
 */
namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    using System.Collections.Generic;

    public interface IColumnSettingsCollection : IEnumerable<ColumnSettings>
    {
        void Register(string name, double defaultWidth, bool defaultIsVisible = true);

        ColumnSettings this[string key] { get; }
    }
}
