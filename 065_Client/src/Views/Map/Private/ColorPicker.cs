/*
 * Implements a WPF color picker control whose template supplies a saturation/value canvas, a hue
 * spectrum slider and OK/Cancel buttons. SelectedColor is kept in step with the R, G and B byte
 * properties and with the selector's position on the canvas. Clicking or dragging on the canvas,
 * or moving the slider, computes an HSV color and writes SelectedColor; its change callback then
 * updates the RGB bytes and repositions the selector. Editing R, G or B rebuilds SelectedColor.
 * Showing the picker remembers the current color so Cancel can restore it, and closing it moves
 * the chosen color to the front of the recently used color list kept by the map color settings.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Views.Map.Settings;
using Point = System.Windows.Point;

namespace Client.Views.Map.Private
{
    /// <summary>
    /// Template parts are looked up by name in OnApplyTemplate, and a missing part is tolerated
    /// because the code that uses each part checks it for null first.
    /// </summary>
    [TemplatePart(Name = "PART_ColorCanvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_ColorSelector", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_SpectrumSlider", Type = typeof(SpectrumSlider))]
    [TemplatePart(Name = "PART_OkButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_CancelButton", Type = typeof(Button))]
    public class ColorPicker : Control
    {
        /// <summary>
        /// SelectedColor defaults to HotPink and binds two-way by default, so picks flow back to
        /// the bound source without extra binding setup.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty;
        public static readonly DependencyProperty SavedColorsProperty;
        /// <summary>
        /// IsShowing also binds two-way, and its change callback drives remembering the color on
        /// open and saving it on close.
        /// </summary>
        public static readonly DependencyProperty IsShowingProperty;
        public static readonly DependencyProperty RProperty;
        public static readonly DependencyProperty GProperty;
        public static readonly DependencyProperty BProperty;
        /// <summary>
        /// The command takes the clicked saved Color as its parameter and makes it the selected
        /// color.
        /// </summary>
        public static readonly DependencyProperty SelectSavedColorCommandProperty;
        private readonly IMapColorUserSettings mapColorUserSettings;
        /// <summary>
        /// One transform instance is reused: it is attached to the selector in OnApplyTemplate and
        /// moved only by setting its X and Y.
        /// </summary>
        private readonly TranslateTransform colorShadeSelectorTransform = new TranslateTransform();
        /// <summary>
        /// Cleared while CalculateColor writes SelectedColor, so the change callback does not reset
        /// the slider from a hue recomputed out of rounded RGB; for a gray that recomputed hue is
        /// 0, which would make the slider jump.
        /// </summary>
        private bool shouldUpdateSlider = true;
        private Canvas colorCanvas;

        /// <summary>
        /// Selector position normalized to 0..1 on each axis, where X is saturation and Y is 1
        /// minus value.
        /// </summary>
        private Point currentColorPosition;

        private Canvas colorSelector;
        private Button okButton;
        /// <summary>
        /// Captured when IsShowing turns true; Cancel restores it and closing compares against it
        /// to decide whether to save.
        /// </summary>
        private Color oldSelectedColor;
        private SpectrumSlider spectrumSlider;
        /// <summary>
        /// Set while UpdateRgbValues writes R, G and B, so those writes do not feed back into
        /// SelectedColor.
        /// </summary>
        private bool ignoreRgbChanges;
        private Button cancelButton;
        /// <summary>
        /// Cancel clears this so the save triggered by hiding is skipped. It starts false, so the
        /// first InternalUpdateSavedMapColors call only sets it back to true.
        /// </summary>
        private bool shouldSaveColor;

        static ColorPicker()
        {
            // Setting up dependency properties.
            SelectedColorProperty = DependencyProperty.Register(
                "SelectedColor",
                typeof(Color),
                typeof(ColorPicker),
                new FrameworkPropertyMetadata(Colors.HotPink, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnSelectedColorChanged));

            SavedColorsProperty = DependencyProperty.Register(
                nameof(SavedColors),
                typeof(IConcurrentObservableCollection<Color>),
                typeof(ColorPicker));

            IsShowingProperty = DependencyProperty.Register(
                "IsShowing",
                typeof(bool),
                typeof(ColorPicker),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnIsShowingChanged));

            RProperty = DependencyProperty.Register(
                "R",
                typeof(byte),
                typeof(ColorPicker),
                new UIPropertyMetadata(((byte)(0)), OnRgbChanged));

            GProperty = DependencyProperty.Register(
                "G",
                typeof(byte),
                typeof(ColorPicker),
                new UIPropertyMetadata(((byte)(0)), OnRgbChanged));

            BProperty = DependencyProperty.Register(
                "B",
                typeof(byte),
                typeof(ColorPicker),
                new UIPropertyMetadata(((byte)(0)), OnRgbChanged));

            SelectSavedColorCommandProperty = DependencyProperty.Register(
                "SelectSavedColorCommand",
                typeof(ICommand),
                typeof(ColorPicker));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ColorPicker),
                new FrameworkPropertyMetadata(typeof(ColorPicker)));
        }

        public ColorPicker()
        {
            // SavedColors is set to the UsedColors collection the settings object returns here, so
            // the list the template shows is the one InternalUpdateSavedMapColors reorders.
            mapColorUserSettings = ServiceLocator.Get<IMapColorUserSettings>();
            SavedColors = mapColorUserSettings.UsedColors;
            SelectSavedColorCommand = new RelayCommand(SelectSavedColor);
        }

        public ICommand SelectSavedColorCommand
        {
            get => (ICommand)GetValue(SelectSavedColorCommandProperty);

            set => SetValue(SelectSavedColorCommandProperty, value);
        }

        public IConcurrentObservableCollection<Color> SavedColors
        {
            get => (IConcurrentObservableCollection<Color>)GetValue(SavedColorsProperty);
            set => SetValue(SavedColorsProperty, value);
        }

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public bool IsShowing
        {
            get => (bool)GetValue(IsShowingProperty);
            set => SetValue(IsShowingProperty, value);
        }

        public byte R
        {
            get => (byte)GetValue(RProperty);
            set => SetValue(RProperty, value);
        }

        public byte G
        {
            get => (byte)GetValue(GProperty);
            set => SetValue(GProperty, value);
        }

        public byte B
        {
            get => (byte)GetValue(BProperty);
            set => SetValue(BProperty, value);
        }

        /// <summary>
        /// A slider move changes only the hue, so the color is recomputed at the unchanged canvas
        /// position.
        /// </summary>
        public void SpectrumSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CalculateColor(currentColorPosition);
        }

        /// <summary>
        /// Handlers are detached from the parts of any previous template before the parts are
        /// looked up again, so old elements stop driving this control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (colorCanvas != null)
            {
                colorCanvas.MouseLeftButtonDown -= ColorCanvasMouseLeftButtonDown;
                colorCanvas.MouseLeftButtonUp -= ColorCanvasMouseLeftButtonUp;
                colorCanvas.MouseMove -= ColorCanvasMouseMove;
                colorCanvas.SizeChanged -= ColorCanvasSizeChanged;
            }

            if (okButton != null)
            {
                okButton.Click -= OkButtonPressed;
            }

            if (cancelButton != null)
            {
                cancelButton.Click -= CancelButtonPressed;
            }

            colorCanvas = GetTemplateChild("PART_ColorCanvas") as Canvas;
            okButton = GetTemplateChild("PART_OkButton") as Button;
            cancelButton = GetTemplateChild("PART_CancelButton") as Button;

            if (colorCanvas != null)
            {
                colorCanvas.MouseLeftButtonDown += ColorCanvasMouseLeftButtonDown;
                colorCanvas.MouseLeftButtonUp += ColorCanvasMouseLeftButtonUp;
                colorCanvas.MouseMove += ColorCanvasMouseMove;
                colorCanvas.SizeChanged += ColorCanvasSizeChanged;
            }

            if (okButton != null)
            {
                okButton.Click += OkButtonPressed;
            }

            if (cancelButton != null)
            {
                cancelButton.Click += CancelButtonPressed;
            }

            colorSelector = GetTemplateChild("PART_ColorSelector") as Canvas;
            cancelButton = GetTemplateChild("CancelButton") as Button;

            if (colorSelector != null)
            {
                colorSelector.RenderTransform = colorShadeSelectorTransform;
            }

            if (spectrumSlider != null)
            {
                spectrumSlider.ValueChanged -= SpectrumSliderValueChanged;
            }

            spectrumSlider = GetTemplateChild("PART_SpectrumSlider") as SpectrumSlider;

            if (spectrumSlider != null)
            {
                spectrumSlider.ValueChanged += SpectrumSliderValueChanged;
            }

            // Syncs the RGB bytes, selector and slider with the current SelectedColor, since its
            // change callback may have run before the parts existed and returned early.
            UpdateRgbValues(SelectedColor);
            UpdateColorShadeSelectorPosition(SelectedColor);
        }

        public void ColorCanvasMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (colorCanvas == null)
            {
                return;
            }

            Point p = e.GetPosition(colorCanvas);
            UpdateColorShadeSelectorPositionAndCalculateColor(p, true);
            // Capturing the mouse keeps move events coming while dragging outside the canvas; the
            // point is clamped to the canvas edges later.
            colorCanvas.CaptureMouse();
            e.Handled = true;
        }

        public void ColorCanvasMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            colorCanvas?.ReleaseMouseCapture();
        }

        public void ColorCanvasMouseMove(object sender, MouseEventArgs e)
        {
            if (colorCanvas == null)
            {
                return;
            }

            // Only drags with the left button held update the color; plain hovering is ignored.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point p = e.GetPosition(colorCanvas);
            UpdateColorShadeSelectorPositionAndCalculateColor(p, true);
            Mouse.Synchronize();
        }

        /// <summary>
        /// Scales the normalized position to the new size so the selector stays over the same
        /// saturation and value, e.g. (0.5, 0.25) on a 300x200 canvas lands at (150, 50). The color
        /// is not recalculated, so SelectedColor stays as it was.
        /// </summary>
        public void ColorCanvasSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var p = new Point
            {
                X = currentColorPosition.X * e.NewSize.Width,
                Y = currentColorPosition.Y * e.NewSize.Height
            };

            UpdateColorShadeSelectorPositionAndCalculateColor(p, false);
        }

        protected void OnSelectedColorChanged(Color newValue)
        {
            UpdateRgbValues(newValue);
            UpdateColorShadeSelectorPosition(newValue);
        }

        /// <summary>
        /// Rebuilds SelectedColor from R, G and B unless the change came from UpdateRgbValues.
        /// </summary>
        protected void OnRgbChanged()
        {
            if (!ignoreRgbChanges)
            {
                UpdateSelectedColor();
            }
        }

        private static void OnRgbChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is ColorPicker cp)
            {
                cp.OnRgbChanged();
            }
        }

        private static void OnSelectedColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is ColorPicker cp)
            {
                cp.OnSelectedColorChanged((Color)e.NewValue);
            }
        }

        /// <summary>
        /// Opening remembers the color for Cancel; closing saves it to the used-color list if it
        /// changed.
        /// </summary>
        private static void OnIsShowingChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is not ColorPicker cp)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                cp.oldSelectedColor = cp.SelectedColor;
            }
            else
            {
                cp.UpdateSavedMapColors();
            }
        }

        private void SelectSavedColor(object o)
        {
            if (o is Color color)
            {
                UpdateSelectedColor(color);
            }
        }

        /// <summary>
        /// Rebuilding through FromRgb drops the alpha, so the selected color is always opaque.
        /// </summary>
        private void UpdateSelectedColor(Color color)
        {
            SelectedColor = Color.FromRgb(color.R, color.G, color.B);
        }

        private void UpdateSelectedColor()
        {
            SelectedColor = Color.FromRgb(R, G, B);
        }

        /// <summary>
        /// Without the flag each of the three assignments would fire OnRgbChanged and rebuild
        /// SelectedColor from one new byte and two stale ones; going from (255,0,0) to (0,0,255),
        /// setting R first would briefly select black.
        /// </summary>
        private void UpdateRgbValues(Color color)
        {
            ignoreRgbChanges = true;
            R = color.R;
            G = color.G;
            B = color.B;
            ignoreRgbChanges = false;
        }

        /// <summary>
        /// Clamps the point to the canvas, centers the selector on it, then stores the point as a
        /// 0..1 fraction and optionally turns it into a color.
        /// </summary>
        private void UpdateColorShadeSelectorPositionAndCalculateColor(Point p, bool calculateColor)
        {
            if (colorCanvas == null || colorSelector == null)
            {
                return;
            }

            if (p.Y < 0)
            {
                p.Y = 0;
            }

            if (p.X < 0)
            {
                p.X = 0;
            }

            if (p.X > colorCanvas.ActualWidth)
            {
                p.X = colorCanvas.ActualWidth;
            }

            if (p.Y > colorCanvas.ActualHeight)
            {
                p.Y = colorCanvas.ActualHeight;
            }

            // Offsetting by half the selector's size puts its center, not its top-left corner, on
            // the point.
            colorShadeSelectorTransform.X = p.X - (colorSelector.Width / 2);
            colorShadeSelectorTransform.Y = p.Y - (colorSelector.Height / 2);

            // For example (150, 25) on a 200x100 canvas becomes (0.75, 0.25), meaning saturation
            // 0.75 and value 0.75.
            p.X = p.X / colorCanvas.ActualWidth;
            p.Y = p.Y / colorCanvas.ActualHeight;

            currentColorPosition = p;

            if (calculateColor)
            {
                CalculateColor(p);
            }
        }

        /// <summary>
        /// Maps a color back onto the canvas: saturation becomes X, 1 minus value becomes Y, and
        /// the slider gets 360 minus hue because it runs opposite to hue. Pure blue (0,0,255) has
        /// hue 240, saturation 1 and value 1, giving position (1, 0) and slider value 120.
        /// </summary>
        private void UpdateColorShadeSelectorPosition(Color color)
        {
            if (spectrumSlider == null || colorCanvas == null)
            {
                return;
            }

            HsvColor hsv = HsvRgbColorConverter.ConvertRgbToHsv(color.R, color.G, color.B);

            var p = new Point(hsv.S, 1 - hsv.V);
            currentColorPosition = p;

            if (shouldUpdateSlider)
            {
                spectrumSlider.Value = 360 - hsv.H;
            }

            colorShadeSelectorTransform.X = (p.X * colorCanvas.Width) - 5;
            colorShadeSelectorTransform.Y = (p.Y * colorCanvas.Height) - 5;
        }

        private void CalculateColor(Point p)
        {
            if (spectrumSlider == null)
            {
                return;
            }

            // Inverts the slider and Y axis, e.g. slider 240 at position (0.5, 0.5) gives hue 120,
            // saturation 0.5 and value 0.5, which converts to (64, 128, 64).
            Color color = HsvRgbColorConverter.ConvertHsvToRgb(360 - spectrumSlider.Value, p.X, 1 - p.Y);

            // Keeps the slider where the user put it while the change callback repositions the
            // selector.
            shouldUpdateSlider = false;
            SelectedColor = color;
            shouldUpdateSlider = true;
        }

        /// <summary>
        /// Restores the color from when the picker opened and clears shouldSaveColor, so the save
        /// run when hiding is skipped; that save resets the flag afterwards.
        /// </summary>
        private void CancelButtonPressed(object sender, RoutedEventArgs e)
        {
            SelectedColor = oldSelectedColor;
            shouldSaveColor = false;
            IsShowing = false;
        }

        /// <summary>
        /// Hiding first runs UpdateSavedMapColors, which saves only a changed color; the direct
        /// call afterwards repeats the move-to-front, so an unchanged color is recorded too.
        /// </summary>
        private void OkButtonPressed(object sender, RoutedEventArgs e)
        {
            IsShowing = false;
            InternalUpdateSavedMapColors();
        }

        /// <summary>
        /// Saves only when the color differs from the one captured on opening, then re-arms saving
        /// for the next close.
        /// </summary>
        private void UpdateSavedMapColors()
        {
            if (oldSelectedColor != SelectedColor)
            {
                InternalUpdateSavedMapColors();
            }

            shouldSaveColor = true;
        }

        /// <summary>
        /// Keeps the list length fixed: a color already present is moved to the front, and a new
        /// one is inserted at the front after the last entry is dropped. With [White, Black, Red],
        /// choosing Black gives [Black, White, Red] and choosing Blue gives [Blue, White, Black].
        /// </summary>
        private void InternalUpdateSavedMapColors()
        {
            try
            {
                if (!shouldSaveColor)
                {
                    return;
                }

                if (mapColorUserSettings.UsedColors.Contains(SelectedColor))
                {
                    var colorToMove = mapColorUserSettings.UsedColors.First(c => c == SelectedColor);
                    mapColorUserSettings.UsedColors.Remove(colorToMove);
                    mapColorUserSettings.UsedColors.Insert(0, SelectedColor);
                }
                else
                {
                    var lastColor = mapColorUserSettings.UsedColors.Last();
                    mapColorUserSettings.UsedColors.Remove(lastColor);
                    mapColorUserSettings.UsedColors.Insert(0, SelectedColor);
                }
            }
            finally
            {
                // Re-arms saving even after an early return or an exception.
                shouldSaveColor = true;
            }
        }
    }
}
