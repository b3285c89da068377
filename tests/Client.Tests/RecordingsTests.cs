using System;
using Client.Recording.Bookmarks;
using Client.Recording.Bookmarks.Private;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The recordings workspace's add/edit bookmark dialog view model, as AddBookmarkCommand and BookmarkViewModel show
    /// it: its OK button (OkCommand) ends the dialog with true, which saves the bookmark. (Built directly, not through
    /// the container's Func: its thumbnail view model's interface names WPF's BitmapSource, which Mono can't load, so
    /// none is handed here; the dialog only reads it when it loads.)
    /// </summary>
    public class RecordingsTests
    {
        [Fact]
        public void BookmarkDialog_OkClosesWithTrueOnceTheNameIsGiven()
        {
            var parameters = new BookmarkDialogParameters(null, null, 3, new ServerId(Guid.NewGuid()), null, "", "", "Gate", DateTime.UtcNow, false);

            var dialog = new BookmarkDialogViewModel(parameters, null, null);
            bool? result = null;
            dialog.DialogResultCommand = new RelayCommand(value => result = (bool)value);
            dialog.OkCommand.Execute(null);
            Assert.Null(result);

            dialog.Name = "Car at the gate";
            dialog.OkCommand.Execute(null);
            Assert.True(result);
        }
    }
}
