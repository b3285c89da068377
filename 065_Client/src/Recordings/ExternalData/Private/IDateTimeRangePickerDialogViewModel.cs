/*
 * Declares a dialog view model that holds a start and an end date and time in UTC.
 */
using Telvonex.UI.Mvvm;
using System;

namespace Client.Recordings.ExternalData.Private
{
    internal interface IDateTimeRangePickerDialogViewModel : IDialogViewModelBase
    {

        public DateTime StartDateTimeUtc { get; set; }

        public DateTime EndDateTimeUtc { get; set; }
    }
}
