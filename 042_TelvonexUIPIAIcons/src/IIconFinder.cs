using System.Drawing;

namespace Telvonex.UI.PIAIcons
{
    /// <summary>
    ///     Finds device icons based on a model name.
    /// </summary>
    public interface IIconFinder
    {
        /// <summary>
        ///     Tries to load the best matching device icon for a model name.
        /// </summary>
        /// <param name="model">Device model name.</param>
        /// <param name="iconImage">The best matching icon, if found.</param>
        /// <returns>
        ///     <see langword="true"/> when an icon was found; otherwise, <see langword="false"/>.
        /// </returns>
        bool TryGetIcon(string model, out Image iconImage);
    }
}
