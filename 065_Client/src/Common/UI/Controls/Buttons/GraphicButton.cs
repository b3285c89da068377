using System.Windows.Controls;

namespace Client.Common.UI.Controls.Buttons
{
    /// <summary>
    /// Button showing a graphic; the views give it its icon and style.
    /// </summary>
    public class GraphicButton : Button
    {
    }
}
