/*
 * Holds one mutable value inside a reference type so several holders can share it and change it.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Client.Common
{
    [SuppressMessage("CACS.Naming", "CA1710:FollowCollectionNamingPattern", Justification = "Not collection")]
    public class ValueWrapper<T>
    {
        public ValueWrapper(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }

        public static implicit operator T(ValueWrapper<T> wrapper)
        {
            // A null wrapper converts to default(T), such as 0 for int, instead of throwing.
            return wrapper != null ? wrapper.Value : default(T);
        }

        [SuppressMessage("CACS.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Value", Justification = "Want to match WPF conventions and .NET Nullable type.")]
        public T ToValue()
        {
            return this.Value;
        }
    }
}
