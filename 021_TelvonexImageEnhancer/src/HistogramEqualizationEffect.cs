/*
 * Applies histogram equalization to a WPF element through a pixel shader loaded from an
 * application resource. The source image is rendered to a Pbgra32 buffer, shrunk first if
 * IsSubsample is set. Its per-channel running totals are baked into a 256-by-1 lookup bitmap,
 * which is handed to the shader as its second sampler, and Level is sent as a shader constant. A
 * dispatcher timer rebuilds the table while the image is visible, and a size change rebuilds it at
 * once. GetSnapshot runs the same mapping on the CPU at full resolution, including Level, and
 * returns a new bitmap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Telvonex.ImageEnhancer.Algorithms;
using Telvonex.ImageEnhancer.Data;
using log4net;

namespace Telvonex.ImageEnhancer
{
    public class HistogramEqualizationEffect : ShaderEffect
    {
        private const int BytesPerPixel = 4;

        private static readonly ILog Log = LogManager.GetLogger("Telvonex.ImageEnhancer.HistogramEqualizationEffect");

        /// <summary>
        /// Level defaults to 1.0, and the callback copies each new value to pixel shader constant
        /// register 0.
        /// </summary>
        private static readonly DependencyProperty LevelProperty = DependencyProperty.Register(
            "Level",
            typeof(double),
            typeof(HistogramEqualizationEffect),
            new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));

        private static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty(
            "Input", 
            typeof(HistogramEqualizationEffect), 
            0, 
            SamplingMode.NearestNeighbor);

        /// <summary>
        /// With nearest-neighbour sampling on the 256-wide table, a read returns exactly one entry
        /// rather than a mix of adjacent ones.
        /// </summary>
        private static readonly DependencyProperty LookupImageProperty = RegisterPixelShaderSamplerProperty(
            "LookupImage",
            typeof(HistogramEqualizationEffect),
            1,
            SamplingMode.NearestNeighbor);

        private static readonly PixelShader Shader = new PixelShader { UriSource = new Uri("pack://application:,,,/Telvonex.ImageEnhancer;component/HistogramEqualizationEffect.ps") };

        private readonly Image image;

        private readonly DispatcherTimer updateTimer = new DispatcherTimer();

        /// <summary>
        /// Holds the last table built, which may come from a subsampled rendering. Its arrays stay
        /// null until the first build.
        /// </summary>
        private RawEqualizationData equalization;

        private HistogramEqualizationEffect(Image image, TimeSpan updateInterval, double level, bool shouldSubsample)
        {
            Log.Debug("Creating new HistogramEqualizationEffect");

            PixelShader = Shader;

            // Source is captured once here, and the handlers and timer read this object rather
            // than image.Source.
            Source = image.Source;
            this.image = image;
            image.IsVisibleChanged += IsVisiblePropertyChanged;
            image.SizeChanged += ImageSizeChanged;
            IsSubsample = shouldSubsample;
            Level = level;
            MaxSubsampleSize = 320;


            // The table is one row of 256 pixels: pixel i holds the mapped blue, green and red
            // values for input value i.
            this.EqualizationLookupTable = new WriteableBitmap(
                        256,
                        1,
                        96,
                        96,
                        PixelFormats.Pbgra32,
                        null);
            this.EqualizationLookupTableRect = new Int32Rect(0, 0, 256, 1);
            LookupImage = new ImageBrush(EqualizationLookupTable);
            updateTimer.Tick += UpdateEqualizationTableTick;
            updateTimer.Interval = updateInterval;

            // An empty source leaves the timer off and builds no table. ImageSizeChanged then
            // becomes the path that builds the first one.
            if (Source.Width <= 0 || Source.Height <= 0)
            {
                Log.Debug("Image source not initialized.");
                return;
            }

            updateTimer.IsEnabled = image.IsVisible;

            UpdateEqualizationTable();

            // UpdateShaderValue sends each property's current value to the shader, including the
            // Level set above.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(LookupImageProperty);
            UpdateShaderValue(LevelProperty);
        }

        public ImageSource Source { get; private set; }

        public bool IsSubsample { get; set; }

        public double MaxSubsampleSize { get; set; }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public Brush LookupImage
        {
            get { return (Brush)GetValue(LookupImageProperty); }
            set { SetValue(LookupImageProperty, value); }
        }

        public double Level
        {
            get { return (double)GetValue(LevelProperty); }
            set { SetValue(LevelProperty, value); }
        }

        /// <summary>
        /// UpdateLookupTable overwrites this bitmap's pixels in place, so the LookupImage brush
        /// never needs replacing.
        /// </summary>
        private WriteableBitmap EqualizationLookupTable { get; set; }

        private Int32Rect EqualizationLookupTableRect { get; set; }

        public BitmapSource GetSnapshot()
        {
            // The image is rendered at full resolution whatever IsSubsample says, so the snapshot
            // has the source's own pixel size.
            var data = GetImageData(Source, false, 0);
            // The table is computed here from the full-resolution data when the constructor never
            // built one because the source was empty, or when the stored one came from a subsample.
            var snapshotEqualization = this.equalization;
            if (snapshotEqualization.BlueEqualization == null || IsSubsample)
            {
                var histogram = HistogramEqualization.CreateHistogram(data);
                snapshotEqualization = HistogramEqualization.CreateEqualization(histogram);
                // Only an empty cache is filled. A table stored from a subsample is kept for the
                // shader path.
                if (this.equalization.BlueEqualization == null)
                {
                    this.equalization = snapshotEqualization;
                }
            }

            // Unlike the lookup table, this path applies Level on the CPU, so the snapshot
            // includes the blend.
            HistogramEqualization.TransformRawData(data, snapshotEqualization, Level);
            return CreateBitmap(data);
        }

        /// <summary>
        /// target can differ from image: the histogram comes from image's Source, while the effect
        /// is drawn on target.
        /// </summary>
        public static void SetEffect(Image image, UIElement target, double level, bool subsample, TimeSpan interval)
        {
            Log.Debug("HistogramEqualizationEffect set.");

            var effect = new HistogramEqualizationEffect(image, interval, level, subsample);

            target.Effect = effect;
        }

        public static void RemoveEffect(UIElement uiElement)
        {
            var effect = uiElement.Effect as HistogramEqualizationEffect;
            if (effect != null)
            {
                effect.image.IsVisibleChanged -= effect.IsVisiblePropertyChanged;
                effect.image.SizeChanged -= effect.ImageSizeChanged;
                // Detaching these handlers stops further table rebuilds and removes the image's
                // references to the effect.
                effect.updateTimer.Tick -= effect.UpdateEqualizationTableTick;

                uiElement.Effect = null;
                Log.Debug("HistogramEqualizationEffect removed.");
            }
        }

        private static BitmapSource CreateBitmap(RawSourceData data)
        {
            var stride = data.Width * BytesPerPixel;

            var bitmap = new WriteableBitmap(
                data.Width,
                        data.Height,
                        96,
                        96,
                        PixelFormats.Pbgra32,
                        null);
            bitmap.WritePixels(
                new Int32Rect(0, 0, data.Width, data.Height),
                data.PixelData,
                stride,
                0);
            return bitmap;
        }

        private void ImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Log.Debug("Image size changed.");
            // A zero size stops periodic rebuilds until a later size change reports a usable
            // source.
            if (Source.Width <= 0 || Source.Height <= 0)
            {
                Log.InfoFormat("New image size is 0, [{0} {1}].", Source.Width, Source.Height);
                updateTimer.IsEnabled = false;
                return;
            }

            // Update equalization table
            UpdateEqualizationTable();

            // Enable timer if image is visible
            updateTimer.IsEnabled = image.IsVisible;

            // Update shader uniforms
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(LookupImageProperty);
            UpdateShaderValue(LevelProperty);
        }

        private void UpdateEqualizationTable()
        {
            var data = GetImageData(Source, IsSubsample, MaxSubsampleSize);
            var histogram = HistogramEqualization.CreateHistogram(data);
            this.equalization = HistogramEqualization.CreateEqualization(histogram);
            // pixelCount comes from the same rendering as the histogram, so the last running total
            // equals it and the brightest present value maps to 255.
            UpdateLookupTable(this.EqualizationLookupTable, this.equalization, data.PixelCount);
        }

        /// <summary>
        /// Runs once per update interval while enabled. It renders Source again, so changes to its
        /// pixels reach the table.
        /// </summary>
        private void UpdateEqualizationTableTick(object sender, EventArgs e)
        {
            UpdateEqualizationTable();
        }

        private void IsVisiblePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var image = sender as Image;
            if (image != null)
            {
                // Hiding the image stops rebuilds. Becoming visible again restarts the timer
                // without an immediate rebuild, so the next tick refreshes the table.
                updateTimer.IsEnabled = image.IsVisible && Source.Width > 0 && Source.Height > 0;
            }
        }

        private void UpdateLookupTable(WriteableBitmap equalizationLookupTable, RawEqualizationData equalization, int pixelCount)
        {
            Log.Debug("Updating lookup table.");
            // 1024 bytes is 256 entries times 4 bytes (B, G, R, A).
            var lookupData = new byte[1024];
            var lookupIndex = 0;
            for (var i = 0; i < lookupData.Length; i += BytesPerPixel)
            {
                // This uses the overload without level, so the table holds full equalization.
                // Level reaches the shader separately as its constant.
                lookupData[i]     = HistogramEqualization.TransformValue(lookupIndex, equalization.BlueEqualization,  equalization.MinimumBlue,  pixelCount);
                lookupData[i + 1] = HistogramEqualization.TransformValue(lookupIndex, equalization.GreenEqualization, equalization.MinimumGreen, pixelCount);
                lookupData[i + 2] = HistogramEqualization.TransformValue(lookupIndex, equalization.RedEqualization,   equalization.MinimumRed,   pixelCount);
                // Alpha is set to opaque, so each entry's colour bytes stand as they are under
                // Pbgra32 premultiplication.
                lookupData[i + 3] = 255;
                ++lookupIndex;
            }

            // The written row is marked dirty inside Lock and Unlock so WPF redraws the bitmap
            // with the new entries.
            equalizationLookupTable.Lock();
            equalizationLookupTable.WritePixels(
                    EqualizationLookupTableRect,
                    lookupData,
                    256 * BytesPerPixel, // Width of pixel block * bytes per pixel
                    0);
            equalizationLookupTable.AddDirtyRect(EqualizationLookupTableRect);
            equalizationLookupTable.Unlock();

        }

        /// <summary>
        /// Draws the image into a DrawingVisual and renders it to a 96-DPI Pbgra32 bitmap. The
        /// buffer's pixel size is therefore the truncated size of the drawn rectangle, and its
        /// colour bytes are premultiplied by alpha.
        /// </summary>
        private static RawSourceData GetImageData(ImageSource image, bool shouldSubSample, double maxSubSampleSize)
        {
            var width = image.Width;
            var height = image.Height;

            // Width is tested first. Example with a limit of 320: 640×480 becomes 320×240, and
            // 200×500 becomes 128×320. 400×1000 takes the width branch and becomes 320×800.
            if (shouldSubSample)
            {
                double aspectRatio;
                if (width > maxSubSampleSize)
                {
                    aspectRatio = height / width;
                    width = maxSubSampleSize;
                    height = (int)(maxSubSampleSize * aspectRatio);
                }
                else if (height > maxSubSampleSize)
                {
                    aspectRatio = width / height;
                    height = maxSubSampleSize;
                    width = (int)(maxSubSampleSize * aspectRatio);
                }
            }

            var drawingVisual = new DrawingVisual();
            var context = drawingVisual.RenderOpen();
            context.DrawImage(image, new Rect(0, 0, width, height));
            context.Close();
            var renderTarget = new RenderTargetBitmap(
                (int)width,
                (int)height,
                96,
                96,
                PixelFormats.Pbgra32);
            renderTarget.Render(drawingVisual);

            var bytes = new byte[renderTarget.PixelWidth * renderTarget.PixelHeight * BytesPerPixel];
            var stride = renderTarget.PixelWidth * BytesPerPixel;
            renderTarget.CopyPixels(bytes, stride, 0);

            // PixelCount is the total the running totals end on, and TransformValue relies on the
            // two matching.
            return new RawSourceData
                            {
                                PixelData = bytes,
                                PixelCount = renderTarget.PixelWidth * renderTarget.PixelHeight,
                                Width = renderTarget.PixelWidth,
                                Height = renderTarget.PixelHeight,
                            };
        }
    }
}
