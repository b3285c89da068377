using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    /// <summary>
    /// The column layout of one dialog's list, kept between sessions under <see cref="Name"/>.
    /// </summary>
    public class DialogSettings : IDialogSettings
    {
        private readonly Dictionary<string, ColumnSettings> columns = new Dictionary<string, ColumnSettings>();

        public string Name { get; set; }

        /// <summary>
        /// The columns by name, for binding a column's width and visibility.
        /// </summary>
        public object Columns => columns;

        public List<ColumnSettings> ColumnList => new List<ColumnSettings>(columns.Values);

        /// <summary>
        /// A column is registered once per dialog; registering the same name again throws.
        /// Returns this settings object, so registrations can be chained. A required column can't be
        /// hidden; canResize says whether the user may change its width.
        /// </summary>
        public DialogSettings Register(string name, double defaultWidth, bool defaultIsVisible = true, bool required = false, bool canResize = true)
        {
            Parameter.RequiresNotNull(name);
            Parameter.Requires(!columns.ContainsKey(name), "The column {0} is already registered", name);
            columns[name] = new ColumnSettings(name, defaultWidth, defaultIsVisible) { IsRequired = required, CanResize = canResize };
            return this;
        }

        void IDialogSettings.Register(string name, double defaultWidth, bool defaultIsVisible)
        {
            Register(name, defaultWidth, defaultIsVisible);
        }

        public void Unregister(ColumnSettings column)
        {
            columns.Remove(column.Name);
        }
    }
}
