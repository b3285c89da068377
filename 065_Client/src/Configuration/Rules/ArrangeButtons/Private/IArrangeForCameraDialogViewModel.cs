/*
 * Dialog contract that exposes a title, a list of ArrangeButton items, a selected button typed as
 * MinimalButtonViewModel rather than ArrangeButton, and move-left and move-right commands.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.ArrangeButtons.Private
{
    public interface IArrangeForCameraDialogViewModel : IDialogViewModelBase
    {
        string Title { get; }

        IList<ArrangeButton> Buttons { get; }

        MinimalButtonViewModel SelectedButton { get; set; }

        ICommand MoveRightCommand { get; }

        ICommand MoveLeftCommand { get; }
    }
}
