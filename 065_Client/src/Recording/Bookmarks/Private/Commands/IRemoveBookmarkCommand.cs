using System.Windows.Input;

using Telvonex.UI.Mvvm;

using JetBrains.Annotations;



namespace Client.Recording.Bookmarks.Private.Commands
{
    /// <summary>
    /// Command that removes the selected bookmarks after asking the user.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal interface IRemoveBookmarkCommand : ICommand
    {
        /// <summary>
        /// Gets or sets the <see cref="IViewModelBase"/> owner for the instance.
        /// </summary>
        /// <remarks>
        /// The owner will be used by the instance since it is used as input parameter by the <see cref="IDialogViewModelBase"/>,
        /// that will be shown to the user in order to verify the deletion.<par>
        /// The owner is related to a view model that wishes to use <see cref="IRemoveBookmarkCommand"/> to remove a bookmark.
        /// An example is the <see cref="IBookmarksControlViewModel"/>.</par></remarks>
        IViewModelBase Owner { get; set; }
    }
}
