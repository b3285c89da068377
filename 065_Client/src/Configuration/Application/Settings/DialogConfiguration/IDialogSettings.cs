using System.Collections.Generic;


namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    /// <summary>
    /// Interface for view modelsettings configurable by the user
    /// </summary>
    public interface IDialogSettings
    {
        /// <summary>
        /// The name of the Dialog to track
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// All columns registered in the ViewModel.
        /// </summary>
        object? Columns { get; }

        /// <summary>
        /// The last saved column list.
        /// </summary>
        List<ColumnSettings> ColumnList { get; }

        /// <summary>
        /// Register a column in a dialog.
        /// </summary>
        /// <param name="name">Name of the registered column</param>
        /// <param name="defaultWidth">The default width of the column when the user clicks restore defaults</param>
        /// <param name="defaultIsVisible">The default visibility state of the column, specified by the usaer.</param>
        void Register(string name, double defaultWidth, bool defaultIsVisible = true);



    }

}
