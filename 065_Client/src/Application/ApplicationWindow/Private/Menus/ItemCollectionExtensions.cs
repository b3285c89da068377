/*
 * Helpers that MenuMerger uses to take items out of menus and to find top-level menu items by
 * header.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Client.Application.ApplicationWindow.Private.Menus
{
    public static class ItemCollectionExtensions
    {
        public static object Pop(this ItemCollection collection)
        {
            // The collection must not be empty; items are taken from the front, so repeated calls
            // keep the original order.
            var item = collection.GetItemAt(0);
            collection.RemoveAt(0);
            return item;
        }

        public static MenuItem FindRootMenuItem(this ItemCollection collection, string header)
        {
            // Every item must be a MenuItem, because Cast throws on any other type; headers are
            // matched with exact, case-sensitive string equality.
            return collection.Cast<MenuItem>().FirstOrDefault(menuItem => (string)menuItem.Header == header);
        }
    }
}
