/*
 * Dialog view model exposing one details string, fixed at construction.
 */
using Telvonex.UI.Mvvm;

namespace Client.Logs;

public class DetailsDialogViewModel : DialogViewModelBase
{
    public DetailsDialogViewModel(string details)
    {
        Details = details;
    }

    public string Details { get; }
}
