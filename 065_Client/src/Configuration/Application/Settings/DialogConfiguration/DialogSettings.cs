namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Defines a generic type that holds settings for a specific dialog.
    /// Currently related only to columns <see cref="DialogSettings{T}.Columns"/> in a ListView.
    /// Each type have to be application unique. This is since the dependency properties are static.
    /// Hence having a DialogSettings{Controller} in Client where there are several components named
    /// Client.Controller (Tiled and WatchForMe controller) will cause unpredicted behaviour when
    /// serializing since these will overwrite property names.
    /// </summary>
    /// <example>
    ///     <code>
    ///         <![CDATA[
    ///             namespace Client.Controller
    ///             {
    ///                  class SomeClass{
    ///                         DialogSettings{Client.Controller.SomeClass}.Column[0].CellHeight = 123.3
    ///                  }
    ///             }
    ///             
    ///             namespace Client.VideoEscalation
    ///             {
    ///                  class SomeClass{
    ///                         DialogSettings{Client.VideoEscalation.SomeClass}.Column[0].CellHeight = 333.3
    ///                  }
    ///             }
    ///         ]]>
    ///     </code>
    /// </example>
    public class DialogSettings<T> : AppSettingsBaseDO, IDialogSettings
    {
        /// <summary>
        /// Registered once per closed generic type. DialogSettings&lt;A&gt; and
        /// DialogSettings&lt;B&gt; therefore get separate properties, and each T must be unique, as
        /// the summary explains.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "We need this property for Wpf and it need to be static")]
        public static readonly System.Windows.DependencyProperty ColumnsProperty = System.Windows.DependencyProperty.Register(
            "Columns",
            typeof(ColumnSettingsCollection<T>),
            typeof(DialogSettings<T>),
            null);

        /// <summary>
        /// Exposed as the interface, but the stored value is always a
        /// ColumnSettingsCollection&lt;T&gt;. The getter casts to that type.
        /// </summary>
        public IColumnSettingsCollection Columns
        {
            get { return (ColumnSettingsCollection<T>)this.GetValue(ColumnsProperty); }
            private set { this.SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Each instance gets its own empty collection, so columns registered on one instance do
        /// not appear in another.
        /// </summary>
        public DialogSettings()
        {
            Columns = new ColumnSettingsCollection<T>();
        }

        // IDialogSettings, as used by DialogSettingsFactory and the views binding to it.
        public string Name { get; set; }

        object IDialogSettings.Columns => Columns;

        public List<ColumnSettings> ColumnList => new List<ColumnSettings>(Columns);

        public void Register(string name, double defaultWidth, bool defaultIsVisible = true) => Columns.Register(name, defaultWidth, defaultIsVisible);
    }
}
