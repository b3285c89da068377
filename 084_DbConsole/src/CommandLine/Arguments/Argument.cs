/*
 * Base for typed command line arguments: subclasses parse text in TrySet and store it through
 * Value, whose setter also records that a value was assigned.
 */
namespace DbConsole.CommandLine.Arguments
{
    internal abstract class Argument<T> : IArgument
    {
        private T value;
        private bool valueChanged;

        public abstract bool TrySet(string value);

        public bool IsOptional { get; protected init; }
        public T Value { get => value; set { this.value = value; valueChanged = true; } }
        /// <summary>
        /// True after any assignment to Value, even of the type's default; most subclasses override
        /// this with their own test.
        /// </summary>
        public virtual bool HasValue => valueChanged;
        public bool IsFlag => typeof(T) == typeof(bool);
        public virtual bool IsList => false;

        public static implicit operator T(Argument<T> argument)
        {
            return argument.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
