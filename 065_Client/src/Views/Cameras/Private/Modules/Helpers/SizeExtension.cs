namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System.Windows;

    /// <summary>
    /// The size extension class.
    /// </summary>
    public static class SizeExtension
    {
        /// <summary>
        /// Gets the aspect ratio.
        /// </summary>
        /// <param name="size">
        /// The size.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        public static double AspectRatio(this Size size)
        {
            // A zero height gives infinity, or NaN when width is also zero.
            return size.Width / size.Height;
        }
    }
}
