/*
 * Describes how decoded video is shown: the fill mode to start with, which renderer to use and an
 * optional brush colour for clearing.
 */
using System.Windows.Media;
using Telvonex.MediaEngine.Streaming.Data;

namespace Telvonex.MediaEngine.Streaming
{
public class RendererConfiguration
{
    public RendererConfiguration(
            FillMode initialFillMode,
            RenderMode renderMode,
            SolidColorBrush clearColor = null)
    {
        ClearColor = clearColor;
        InitialFillMode = initialFillMode;
        RenderMode = renderMode;
    }

    public FillMode InitialFillMode { get; }
    public RenderMode RenderMode { get; }
    /// <summary>
    /// Unlike the other properties, ClearColor can be changed after construction; it stays null
    /// unless a brush is passed in.
    /// </summary>
    public SolidColorBrush ClearColor { get; set; }
}
}
