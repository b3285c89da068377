namespace Client.Application.ModalBackground.Private
{
    using System;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="ModalBackgroundControlViewModel"/>.
    /// </summary>
    public interface IModalBackgroundControlViewModel : IViewModelBase
    {
        bool IsBackgroundVisible { get; }
    }
}
