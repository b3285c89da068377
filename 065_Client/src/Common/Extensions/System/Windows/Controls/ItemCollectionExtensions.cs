#define CODE_ANALYSIS

namespace Client.Common.Extensions.System.Windows.Controls
{
    /// <summary>
    /// Extension methods for <c>ItemCollection</c>.
    /// </summary>
    public static class ItemCollectionExtensions
    {
        /// <summary>
        /// Removes and returns the object at the beginning of the collection.
        /// </summary>
        /// <param name="collection">The <c>ItemCollection</c> from which the object will be removed</param>
        /// <returns>The object that is removed from the beginning of the collection.</returns>
        public static object Pop(this global::System.Windows.Controls.ItemCollection collection)
        {
            // Throws when the collection is empty, since there is no item at index 0; callers must
            // check Count first.
            var item = collection.GetItemAt(0);
            collection.RemoveAt(0);

            return item;
        }
    }
}
