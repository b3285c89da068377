namespace Telvonex.UI.Mvvm.ConcurrentObservableCollection
{
    /// <summary>
    /// The older namespace of the concurrent collection (ACM parts); the same collection.
    /// </summary>
    public interface IConcurrentObservableCollection<T> : ConcurrentCollection.IConcurrentObservableCollection<T>
    {
    }
}
