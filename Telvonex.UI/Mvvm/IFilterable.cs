namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// An item that free-text filters match against: the values whose text is searched.
    /// </summary>
    public interface IFilterable
    {
        object[] GetFilterableObjects();
    }
}
