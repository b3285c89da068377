/*
 * Attached properties that size a TextBlock's Height to a set number of lines, using its font
 * family's line spacing times its font size. If the TextBlock is already loaded, the change
 * callback applies the height at once; otherwise the work waits for a one-shot Loaded handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Map
{
    public static class LineHeightSetter
    {
        public static readonly DependencyProperty FontHeightProperty =
            DependencyProperty.RegisterAttached("FontHeight", typeof(double), typeof(LineHeightSetter),
                                                new PropertyMetadata(0d, OnFontHeightPropertyChangedCallback));
        
        public static readonly DependencyProperty NumberOfLinesProperty =
            DependencyProperty.RegisterAttached("NumberOfLines", typeof(int), typeof(LineHeightSetter),
                                                new PropertyMetadata(0, OnFontHeightPropertyChangedCallback));

        public static double GetFontHeight(TextBlock element)
        {
            return (double)element.GetValue(FontHeightProperty);
        }

        public static int GetNumberOfLines(TextBlock element)
        {
            return (int)element.GetValue(NumberOfLinesProperty);
        }

        private static void OnFontHeightPropertyChangedCallback(DependencyObject d,
                                                                DependencyPropertyChangedEventArgs e)
        {
            // A change made before the TextBlock is loaded is applied once it loads.
            if (d is TextBlock pending && !pending.IsLoaded)
            {
                // Removing before adding keeps at most one subscription when several properties
                // change before load.
                pending.Loaded -= OnTextBlockLoaded;
                pending.Loaded += OnTextBlockLoaded;
            }
            if (d is TextBlock depObj && depObj.IsLoaded)
            {
                _ = GetFontHeight(depObj);
                int count = GetNumberOfLines(depObj);
                // Each line is rounded up before multiplying; for example, LineSpacing 1.2 at
                // FontSize 13 gives ceil(15.6) = 16, so 3 lines give Height 48.
                double lineHeight = Math.Ceiling(depObj.FontFamily.LineSpacing * depObj.FontSize);
                depObj.Height = lineHeight * count;
            }
        }

        private static void OnTextBlockLoaded(object sender, RoutedEventArgs e)
        {
            var textBlock = (TextBlock)sender;
            // The handler unsubscribes first so it runs once per load; default event args are
            // passed to the callback, which does not read them.
            textBlock.Loaded -= OnTextBlockLoaded;
            OnFontHeightPropertyChangedCallback(textBlock, default(DependencyPropertyChangedEventArgs));
        }
    }
}
