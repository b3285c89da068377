using System.Collections.Generic;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.UI.Mvvm.ConcurrentObservableCollection
{
    /// <summary>
    /// The older namespace of the concurrent collection (ACM parts); the same collection.
    /// </summary>
    public class ConcurrentObservableCollection<T> : ConcurrentCollection.ConcurrentObservableCollection<T>, IConcurrentObservableCollection<T>
    {
        public ConcurrentObservableCollection()
        {
        }

        public ConcurrentObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        public ConcurrentObservableCollection(IDispatcherService dispatcherService)
            : base(dispatcherService)
        {
        }
    }
}
