using System.Collections.Generic;

namespace ExternalApi.AcsApi.Common.Range.Dtos
{
    /// <summary>
    /// One page of a list asked for with a <see cref="RangeDto"/>, and whether it holds the last element.
    /// </summary>
    public class RangedEntities<T>
    {
        public RangedEntities(IList<T> list, bool containsLast)
        {
            List = list;
            ContainsLast = containsLast;
        }

        public IList<T> List { get; }

        public bool ContainsLast { get; }
    }
}
