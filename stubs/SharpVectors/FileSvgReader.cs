// Stand-in for SharpVectors.Converters.FileSvgReader: reads an SVG document into a WPF drawing. It draws the
// document's <path> elements (their "d" geometry, "fill" colour, black when none, nothing for "none"); other
// shapes, styles and transforms are not drawn.
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using SharpVectors.Renderers.Wpf;

namespace SharpVectors.Converters
{
    public sealed class FileSvgReader : IDisposable
    {
        private readonly WpfDrawingSettings settings;

        public FileSvgReader(WpfDrawingSettings settings, bool isEmbedded)
        {
            this.settings = settings;
        }

        /// <returns>The drawing, or null when the text is no SVG document.</returns>
        public DrawingGroup Read(TextReader reader)
        {
            var document = XDocument.Load(reader);
            if (document.Root == null || document.Root.Name.LocalName != "svg")
            {
                return null;
            }

            var drawing = new DrawingGroup();
            foreach (var path in document.Root.Descendants().Where(e => e.Name.LocalName == "path"))
            {
                var data = (string)path.Attribute("d");
                if (string.IsNullOrWhiteSpace(data))
                {
                    continue;
                }

                var fill = (string)path.Attribute("fill");
                if (fill == "none")
                {
                    continue;
                }

                var brush = string.IsNullOrEmpty(fill) ? Brushes.Black : (Brush)new BrushConverter().ConvertFromInvariantString(fill);
                drawing.Children.Add(new GeometryDrawing(brush, null, Geometry.Parse(data)));
            }

            return drawing;
        }

        public void Dispose()
        {
        }
    }
}
