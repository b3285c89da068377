/*
 * Turns three bound values (an available width, a combined width and a day count) into a margin
 * for a WPF multi-binding. It only produces a Thickness when the first two values are non-NaN
 * doubles and the third is an int. Otherwise it returns Binding.DoNothing. ConvertBack throws, so
 * only one-way bindings work.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Configuration.Scheduling
{
    public class DoublesToMarginConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            double availableWidth;
            double combinedWidth;
            int daysAmount;

            // Binding.DoNothing leaves the target property at its current value instead of
            // clearing it.
            if (values == null || values.Length != 3)
            {
                return Binding.DoNothing;
            }

            if (values[0] is double)
            {
                availableWidth = (double)values[0];

                if (!Double.IsNaN(availableWidth))
                {
                    if (values[1] is double)
                    {
                        combinedWidth = (double)values[1];

                        if (!Double.IsNaN(combinedWidth))
                        {
                            // Only a boxed int passes this test, so a boxed long or double falls
                            // through to DoNothing.
                            if (values[2] is int)
                            {
                                daysAmount = (int)values[2];

                                // Division binds tighter than subtraction, so both sides use the
                                // same offset, combinedWidth/(daysAmount*2). For example, 700, 140
                                // and 7 give an offset of 10 and Thickness(690,0,-10,0).
                                return new Thickness((availableWidth - combinedWidth / (daysAmount * 2)), 0, -(combinedWidth / (daysAmount * 2)), 0);
                            }
                        }
                    }
                }
            }
            
            return Binding.DoNothing;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
