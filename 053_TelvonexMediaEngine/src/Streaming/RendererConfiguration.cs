/*
 * Renderer settings: the starting fill mode, matrix-coefficient override, render mode, clear
 * color, starting digital pan/zoom and split layout. All of these except ClearColor are fixed at
 * construction.
 */
using System.Windows.Media;
using Telvonex.MediaEngine.Shared.Split;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaStreaming.Codecs;

namespace Telvonex.MediaEngine.Streaming
{
    public class RendererConfiguration
    {
        public RendererConfiguration(FillMode initialFillMode, MatrixCoefficient matrixCoefficientsOverride, RenderMode renderMode, SolidColorBrush clearColor = null, DigitalPtzState initialPtzState = null, SplitMode splitMode = SplitMode.Disabled)
        {
            ClearColor = clearColor;
            MatrixCoefficientsOverride = matrixCoefficientsOverride;
            InitialFillMode = initialFillMode;
            RenderMode = renderMode;
            // A null initialPtzState becomes the shared DigitalPtzState.DefaultState, so
            // InitialPtzState is never null.
            InitialPtzState = initialPtzState ?? DigitalPtzState.DefaultState;
            SplitMode = splitMode;
        }

        public FillMode InitialFillMode { get; }
        public MatrixCoefficient MatrixCoefficientsOverride { get; }

        /// <summary>
        /// Casts the enum to int and yields its underlying numeric value.
        /// </summary>
        public int MatrixCoefficientsOverrideIntValue
        {
            get { return (int)MatrixCoefficientsOverride; }
        }

        public RenderMode RenderMode { get; }
        /// <summary>
        /// The only settable property. It can be replaced after construction and may be null.
        /// </summary>
        public SolidColorBrush ClearColor { get; set; }
        public DigitalPtzState InitialPtzState { get; }
        public SplitMode SplitMode { get; }
    }
}
