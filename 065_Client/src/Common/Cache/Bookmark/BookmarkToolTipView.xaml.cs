/*
 * Code-behind that loads the bookmark tooltip markup.
 */
using System.Windows.Controls;

namespace Client.Common.Cache.Bookmark;

public partial class BookmarkToolTipView : UserControl
{
	public BookmarkToolTipView()
	{
		InitializeComponent();
	}
}
