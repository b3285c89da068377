namespace Client.Recording.FrameGrabber
{
	using System.Windows.Media.Imaging;

	using Telvonex.UI.Mvvm;

	/// <summary>
	/// View model representing a thumbnail.
	/// </summary>
	internal class ThumbnailViewModel : ViewModelBase, IThumbnailViewModel
	{
		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		/// <value>The image.</value>
		public BitmapSource Image
		{
			get { return Property(() => this.Image); }
			set { Property(() => this.Image, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is loading.
		/// </summary>
		/// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
		public bool IsLoading
		{
			get
			{
				return Property(() => this.IsLoading);
			}

			set
			{
				Property(() => this.IsLoading, value);
				// Starting a load clears the old image and any failure, so stale results are never
				// shown while loading.
				if (value)
				{
					this.Image = null;
					this.IsFailed = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is in a failed state.
		/// </summary>
		/// <value><c>true</c> if this instance is failed; otherwise, <c>false</c>.</value>
		public bool IsFailed
		{
			get
			{
				return Property(() => this.IsFailed);
			}

			set
			{
				Property(() => this.IsFailed, value);
				// Failing ends loading. The setters never loop, since each one only clears the
				// other flag.
				if (value)
				{
					this.IsLoading = false;
				}
			}
		}

		/// <summary>
		/// Sets the thumbnail.
		/// </summary>
		/// <param name="bitmapSource">The bitmap image.</param>
		public void SetThumbnail(BitmapSource bitmapSource)
		{
			// Image is set before IsLoading, because setting IsLoading to true would clear the
			// image.
			this.Image = bitmapSource;
			this.IsLoading = false;
			this.IsFailed = false;
		}
	}
}
