/*
 * Declares a timeline module for bookmarks, with add, edit and delete commands and next/previous
 * bookmark stepping.
 */
using System.Windows.Input;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Navigation.Playback
{
    public interface IBookmarkControlViewModel : ITimelineModule
    {
        /// <summary>
        /// The new modifier hides the inherited StreamControllers and adds a setter to it.
        /// </summary>
        new IAggregatedStreamController StreamControllers { get; set; }

        bool IsJumping { get; }

        ICommand AddCommand { get; }

        ICommand EditCommand { get; }

        ICommand DeleteCommand { get; }

        void GotoNextBookmark();

        void GotoPreviousBookmark();
    }
}
