namespace Telvonex.Core
{
    /// <summary>
    /// An optional new value for a copy-with method: a parameter left at its default
    /// (<c>default</c>, or <c>NULL.And._</c>) keeps the current value, see <see cref="Or"/>.
    /// A value converts implicitly, so callers pass plain values (null included).
    /// </summary>
    public readonly struct With<T>
    {
        private readonly bool hasValue;
        private readonly T value;

        public With(T value)
        {
            hasValue = true;
            this.value = value;
        }

        public static implicit operator With<T>(T value) => new With<T>(value);

        /// <summary>
        /// The new value when one was given, else <paramref name="current"/>.
        /// </summary>
        public T Or(T current) => hasValue ? value : current;
    }
}
