using System.Windows;
using System.Windows.Controls;

namespace Client.Application.TelvonexBackground
{
    /// <summary>
    /// Control responsible for creating the background for the application.
    /// </summary>
    public class TelvonexBackgroundControl : Control
    {
    }
}
