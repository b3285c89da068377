using System.Windows.Media.Imaging;

namespace Client.Common.PiaIcon
{
    /// <summary>
    /// For getting pia icon and pia custom icon based on product full name.
    /// </summary>
    public interface IPiaIconService
    {
        /// <summary>
        /// Load icon bitmap from cached and custom built in file. The name of the file is base on product full name.
        /// </summary>
        /// <param name="modelName">The product full name.</param>
        /// <param name="iconBitmap">Output bitmap out parameter.</param>
        /// <returns></returns>
        bool TryGetIconBitmap(string modelName, out BitmapImage iconBitmap);
    }
}
