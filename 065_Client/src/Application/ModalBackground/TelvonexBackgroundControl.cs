/*
 * Declares a WPF Control subclass that adds no members or behavior.
 */
using System.Windows.Controls;

namespace Client.Application.ModalBackground
{
    public class TelvonexBackgroundControl : Control
    {
    }
}
