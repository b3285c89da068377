namespace Telvonex.Onvif
{
    using System.Globalization;

    /// <summary>
    /// Provides access to an integer range with bounds (min, max).
    /// </summary>
    public class IntRange
    {
        /// <summary>
        /// Initializes a new <see cref="IntRange"/> instance.
        /// </summary>
        public IntRange()
        {
            // No-op
        }

        /// <summary>
        /// Initializes a new <see cref="IntRange"/> instance with a
        /// <paramref name="min"/> and a <paramref name="max"/> value.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        public IntRange(
            int min,
            int max)
        {
            // No check that min is at most max; callers get exactly the values they pass, so an
            // inverted range such as (10, 2) is stored as given.
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Gets or sets the lower bound for the integer range.
        /// </summary>
        public int Min { get; set; }

        /// <summary>
        /// Gets or sets the upper bound for the integer range.
        /// </summary>
        public int Max { get; set; }
        
        /// <inheritdoc/>
        public override string ToString()
        {
            // Invariant culture keeps the text stable across locales; a range of -5 to 20 prints
            // as "-5-20", so a negative minimum is not set apart by the separator.
            return string.Format(
                CultureInfo.InvariantCulture, "{0}-{1}", Min, Max);
        }
    }
}
