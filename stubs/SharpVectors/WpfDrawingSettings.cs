// Stand-in for SharpVectors.Renderers.Wpf.WpfDrawingSettings: the options of the SVG reader.
namespace SharpVectors.Renderers.Wpf
{
    public class WpfDrawingSettings : ISvgRenderer
    {
        /// <summary>
        /// True: the drawing may hold runtime-only objects; false: plain XAML only (this reader writes plain XAML).
        /// </summary>
        public bool IncludeRuntime { get; set; } = true;
    }
}
