namespace Client.Recording.FrameGrabber
{
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Controls;

	/// <summary>
	/// Represents a thumbnail.
	/// </summary>
	public partial class Thumbnail : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Thumbnail"/> class.
		/// </summary>
		public Thumbnail()
		{
			// This loads the markup. The control defines no content of its own.
			this.InitializeComponent();
		}
	}
}
