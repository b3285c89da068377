namespace Telvonex.Dewarp
{
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Service for performing dewarp on given bitmaps.
    /// </summary>
    public interface IDewarpSnapshotHelper
    {
        #region Public Methods

        /// <summary>
        /// Asynchronously create a dewarped image of the current one with the same properties.
        /// </summary>
        /// <param name="dewarpData">The dewarp data</param>
        /// <param name="bitmap">The source bitmap.</param>
        /// <returns>The dewarped image.</returns>
        Task<BitmapSource> CreateDewarpedSnapshotAsync(DewarpData dewarpData, BitmapSource bitmap);

        #endregion
    }
}
