using System.Windows;
using System.Windows.Media;

namespace Client.Common.UI.UIHelpers
{
    public interface IDpiService
    {
        /// <summary>
        /// Gives DPI as a Size, one value per telvonex.
        /// </summary>
        Size GetDpi(Visual visual);
        Size GetDpi();
    }
}
