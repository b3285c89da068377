/*
 * Holds one value of T behind a private lock, so each get and each set is atomic against the
 * others; a read followed by a write is not atomic as a pair.
 */
namespace AcsCore.MediaStreaming
{
    internal class Synchronized<T>
    {
        private T valueField;
        private readonly object syncRoot = new object();

        public Synchronized()
        {
            valueField = default;
        }

        public Synchronized(T valueField)
        {
            this.valueField = valueField;
        }

        public T Value
        {
            get
            {
                lock (syncRoot)
                {
                    return valueField;
                }
            }

            set
            {
                lock (syncRoot)
                {
                    valueField = value;
                }
            }
        }
    }
}
