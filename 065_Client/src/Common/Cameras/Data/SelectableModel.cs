/*
 * Wraps an item with a checked flag for selection lists, storing both through the base class's Get
 * and Set. It exposes the item's filter values as its own.
 */
using Telvonex.UI.Mvvm;

namespace Client.Common.Cameras.Data
{
    public class SelectableModel<T>: Notifier, IFilterable
    {
        public T Item {
            get
            {
                return this.Get<T>();
            }
            set
            {
                this.Set(value);
            }
        }

        public bool IsChecked {
            get
            {
                return this.Get<bool>();
            }
            set
            {
                this.Set(value);
            }
        }

        public object[] GetFilterableObjects()
        {
            var filterable = Item as IFilterable;
            // Items that are null or not IFilterable contribute nothing, so those entries offer no
            // filter values, and the checked flag is never included.
            return filterable == null ? new object[0] : filterable.GetFilterableObjects();
        }
    }
}
