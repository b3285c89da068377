namespace Client.Common.UI.Controls.DateTimePicker
{
    using System;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="DateTimeIntervalSelectorViewModel"/>.
    /// </summary>
    public interface IDateTimeIntervalSelectorViewModel : IViewModelBase
    {
        DateTime StartDate { get; set; }

        DateTime EndDate { get; set; }

        DateTimeInterval SelectedInterval { get; set; }

        bool Validate();
    }
}
