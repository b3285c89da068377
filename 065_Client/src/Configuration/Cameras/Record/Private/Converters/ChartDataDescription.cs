namespace Client.Configuration.Cameras.Record.Private.Converters
{
    using System.Windows.Media;

    /// <summary>
    /// One slice of the storage chart: its size and colour.
    /// </summary>
    internal class ChartDataDescription
    {
        public ChartDataDescription(double value, Color color)
        {
            Value = value;
            Color = color;
        }

        public double Value { get; }

        public Color Color { get; }
    }
}
