namespace Client.Configuration.Cameras.Record.Private.Converters
{
    using System.Windows.Media;

    /// <summary>
    /// One row of the storage chart's legend: the colour of its slice (none for the total), its text and
    /// the size shown (none when no storage is selected).
    /// </summary>
    internal class ChartLegendDescription
    {
        public ChartLegendDescription(Color? color, string description, string size)
        {
            Color = color;
            Description = description;
            Size = size;
        }

        public Color? Color { get; }

        public string Description { get; }

        public string Size { get; }
    }
}
