namespace Client.Application.TelvonexBackground.Private
{
    using System;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="TelvonexBackgroundControlViewModel"/>.
    /// </summary>
    public interface ITelvonexBackgroundControlViewModel : IViewModelBase
    {
        bool IsBackgroundVisible { get; }
    }
}
