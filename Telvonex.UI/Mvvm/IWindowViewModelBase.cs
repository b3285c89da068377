namespace Telvonex.UI.Mvvm
{
    public interface IWindowViewModelBase : IViewModelBase
    {
        void Close(bool? dialogResult = null);
    }
}
