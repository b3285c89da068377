// Stand-in for the SharpVectors.Renderers namespace: what renders an SVG document (here: the drawing settings).
namespace SharpVectors.Renderers
{
    public interface ISvgRenderer
    {
    }
}
