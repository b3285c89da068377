/*
 * Keeps a named set of column settings in which every column is backed by its own WPF dependency
 * property, so values live in the DependencyObject value store rather than in plain fields.
 * Register creates the property, records it in a name-to-property map and stores the initial
 * ColumnSettings. The string indexer resolves names through that map, and enumeration walks the
 * map's keys. A column must be registered before it can be read or written.
 */
namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Holds a collection of ColumnSettings.
    /// Each ColumnSetting is represented as a dependency property registered on the type.
    /// This is to allow for defaults. - Dependency properties needs to be static.
    /// </summary>
    public class ColumnSettingsCollection<T> : System.Windows.DependencyObject, IColumnSettingsCollection, IEnumerable<ColumnSettings>
    {
        /// <summary>
        /// The only record of which columns this instance knows; each name maps to the dependency
        /// property created for it.
        /// </summary>
        private readonly Dictionary<string, System.Windows.DependencyProperty> columnConfigurations;

        public ColumnSettingsCollection()
        {
            this.columnConfigurations = new Dictionary<string, System.Windows.DependencyProperty>();
        }

        public void Register(string name, double defaultWidth, bool defaultIsVisible = true)
        {
            Parameter.RequiresNotNull(name, nameof(name));
            Parameter.Requires(!this.columnConfigurations.ContainsKey(name), "The column {0} is already registered", name);
            // The property is registered on ColumnSettingsCollection<T>, a static registration
            // shared by every instance with the same T, so WPF refuses the same name a second time
            // for that T even from another instance.
            var dp = System.Windows.DependencyProperty.Register(name, typeof(ColumnSettings), typeof(ColumnSettingsCollection<T>));
            this.columnConfigurations[name] = dp;
            // Stores the initial settings as this instance's value; for example, Register("Name",
            // 120) leaves this["Name"] holding width 120 and visible true.
            this[name] = new ColumnSettings(name, defaultWidth, defaultIsVisible);
        }

        public ColumnSettings this[string key]
        {
            get
            {
                System.Windows.DependencyProperty dp;
                // An unknown name gives null instead of throwing, so callers must check the
                // result.
                if (this.columnConfigurations.TryGetValue(key, out dp))
                {
                    return (ColumnSettings)this.GetValue(dp);
                }
                else
                {
                    return null;
                }
            }

            // Private, so values change only through Register, which has already put the key in
            // the map; any other key throws ArgumentException.
            private set
            {
                System.Windows.DependencyProperty dp;
                if (this.columnConfigurations.TryGetValue(key, out dp))
                {
                    this.SetValue(dp, value);
                }
                else
                {
                    throw new ArgumentException("key not found in ColumnCollection", "key");
                }
            }
        }

        public System.Collections.Generic.IEnumerator<ColumnSettings> GetEnumerator()
        {
            // Copies the current values into a list first, so the caller iterates a snapshot
            // rather than the live dictionary.
            var list = new List<ColumnSettings>();
            foreach (string key in this.columnConfigurations.Keys)
            {
                list.Add(this[key]);
            }

            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
