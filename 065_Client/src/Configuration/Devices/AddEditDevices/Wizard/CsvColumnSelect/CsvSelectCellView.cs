/*
 * Holds one CSV cell for the column-selection grid, bound by index from each row list. The cell's
 * text is drawn light gray when it belongs to an excluded row or column, otherwise black.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.CsvColumnSelect
{
    /// <summary>
    /// Represents a cell in the csv file.
    /// 
    /// Used by the WindowsWrapManager/GridView.
    /// </summary>
    public class CsvSelectCellView
    {
        readonly bool textShouldBeLight;
        /// <summary>
        /// A new gray brush is created for each cell instance, whatever its state.
        /// </summary>
        readonly System.Windows.Media.SolidColorBrush telvonexLightGray = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(192, 192, 192));

        public CsvSelectCellView(string text, bool textShouldBeLight)
        {
            Text = text;
            this.textShouldBeLight = textShouldBeLight;
        }

        public string Text { get; }

        public System.Windows.Media.SolidColorBrush ColorBrush => textShouldBeLight ? telvonexLightGray : System.Windows.Media.Brushes.Black;
    }
}
