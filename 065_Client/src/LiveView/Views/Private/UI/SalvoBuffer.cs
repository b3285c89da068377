/*
 * Keeps a cursor into a list that moves forward and backward cyclically and reports every move
 * through CurrentItemChanged. The list is read on every access, so its current contents decide
 * HasItems, CurrentItem and where the cursor wraps.
 */
namespace Client.LiveView.Views.Private.UI
{
    #region Using Directives (4)

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    #endregion

    public class SalvoBuffer<T> : DependencyObject
    {
        #region Fields (3)

        private readonly IList<T> itemsList;

        private int currentIndex;

        private EventHandler currentItemChanged;

        #endregion

        #region Constructors (1)

        public SalvoBuffer(IList<T> itemList)
        {
            if (itemList == null)
            {
                throw new ArgumentNullException("itemList");
            }

            itemsList = itemList;
            // This raises CurrentItemChanged, but no handler can be subscribed yet inside the
            // constructor.
            CurrentIndex = 0;
        }

        #endregion

        #region Events (1)

        public event EventHandler CurrentItemChanged
        {
            add
            {
                EventHandler previous;
                EventHandler value2 = currentItemChanged;
                // Compare-and-swap subscribe, retried until no other thread has changed the
                // delegate between the read and the exchange.
                do
                {
                    previous = value2;
                    EventHandler newValue = (EventHandler)Delegate.Combine(previous, value);
                    value2 = System.Threading.Interlocked.CompareExchange(ref currentItemChanged, newValue, previous);
                }
                while (ReferenceEquals(value2, previous) == false);
            }

            remove
            {
                EventHandler previous;
                EventHandler value2 = currentItemChanged;
                do
                {
                    previous = value2;
                    EventHandler newValue = (EventHandler)Delegate.Remove(previous, value);
                    value2 = System.Threading.Interlocked.CompareExchange(ref currentItemChanged, newValue, previous);
                }
                while (ReferenceEquals(value2, previous) == false);
            }
        }

        #endregion

        #region Properties (3)

        public T CurrentItem
        {
            get
            {
                // ElementAtOrDefault returns default(T) instead of throwing when the list is empty
                // or the index is past the end.
                return itemsList.ElementAtOrDefault(CurrentIndex);
            }
        }

        public int CurrentIndex
        {
            get
            {
                return currentIndex;
            }

            private set
            {
                currentIndex = value;
                // Raised on every set, even when the index stays the same, for example NextItem on
                // a one-item list.
                OnCurrentItemChanged();
            }
        }

        public bool HasItems
        {
            get
            {
                return itemsList.Any();
            }
        }

        #endregion

        #region Methods (6)

        public void NextItem()
        {
            if (HasItems)
            {
                // The HasItems check keeps Wrap from taking a modulo by a zero count.
                CurrentIndex = Wrap(CurrentIndex + 1);
            }
        }

        public void PreviousItem()
        {
            if (HasItems)
            {
                CurrentIndex = Wrap(CurrentIndex - 1);
            }
        }

        public void FirstItem()
        {
            // Not guarded by HasItems: on an empty list the index becomes 0 and CurrentItem is
            // default(T).
            CurrentIndex = 0;
        }

        private int Wrap(int index)
        {
            // C# % keeps the sign of the dividend, so a negative index stays negative here.
            // Example with 4 items: 4 becomes 0, while -1 stays -1 and the loop then adds 4 to
            // give 3.
            index %= itemsList.Count;

            // After the %, index is greater than -Count, so this loop adds Count at most once.
            while (index < 0)
            {
                index = itemsList.Count + index;
            }

            return index;
        }

        private void OnCurrentItemChanged()
        {
            if (currentItemChanged != null)
            {
                currentItemChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
