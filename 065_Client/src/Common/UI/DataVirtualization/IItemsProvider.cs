using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Threading;

namespace Client.Common.UI.DataVirtualization
{
    /// <summary>
    /// Data virtualization source; FetchCount gives the total used to page FetchRange calls.
    /// </summary>
    public interface IItemsProvider<T>
    {
        int FetchCount();

        /// <summary>
        /// Fetches a range of items from the server. 
        /// </summary>
        /// <param name="startIndex">The index of the first item to return.</param>
        /// <param name="count">The number of items to return.</param>
        /// <returns>The fetched items, as a concrete list.  (A generic list is needed here because the data virtualization infrastructure will add the items to an internal list.)</returns>
        IList<T> FetchRange(int startIndex, int count);
    }
}
