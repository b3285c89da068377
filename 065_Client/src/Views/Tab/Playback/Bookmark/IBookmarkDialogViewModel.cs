/*
 * Contract for a bookmark dialog's view model, exposing read-only bookmark fields plus cancel and
 * OK commands, with change notification through INotifyPropertyChanged.
 */
#region Using Directives

using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

#endregion

namespace Client.Views.Tab.Playback.Bookmark;

public interface IBookmarkDialogViewModel : IDialogViewModelBase, INotifyPropertyChanged {
	#region Public Properties

	int?				BookmarkId				{ get; }
	int?				Version					{ get; }
	string?				Name					{ get; }
	string?				Description				{ get; }
	bool				RecordingLock			{ get; }
	bool				ShowSnapshot			{ get; }
	bool				UseCustomPosition		{ get; }
	/// <summary>
	/// Unlike the data properties, both commands have setters, so they can be assigned after
	/// construction.
	/// </summary>
	ICommand			CancelCommand			{ get; set; }
	ICommand			OkCommand 				{ get; set; }

	#endregion
}
