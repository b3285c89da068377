/*
 * Argument that collects one item per accepted text into a list, and enumerates those items
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DbConsole.CommandLine.Arguments
{
    internal abstract class ListArgument<T> : Argument<List<T>>, IEnumerable<T>, IListArgument
    {
        protected abstract T CreateValue(string value);

        protected ListArgument()
        {
            // Starts with an empty list so TrySet, HasValue and ToString never meet null. This
            // assignment does not make HasValue true, because HasValue is overridden to test for
            // items.
            Value = new();
        }

        public override bool HasValue => Value.Any();
        public override bool IsList => true;

        public override bool TrySet(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            // Each successful call appends, so repeating an option adds one item per occurrence.
            Value.Add(CreateValue(value));
            return true;
        }

        public override string ToString()
        {
            // Items a and b print as [a, b].
            return $"[{string.Join(", ", Value.Select(value => value.ToString()))}]";
        }

        public IEnumerator<T> GetEnumerator() => Value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
