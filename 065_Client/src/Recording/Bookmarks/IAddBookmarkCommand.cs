/*
 * Extends ICommand with a settable owner view model and a direct AddBookmark call returning bool.
 */
using System.Windows.Input;

using Telvonex.UI.Mvvm;
using JetBrains.Annotations;



namespace Client.Recording.Bookmarks
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IAddBookmarkCommand : ICommand
    {
        IViewModelBase Owner { get; set; }
        bool AddBookmark();
    }
}
