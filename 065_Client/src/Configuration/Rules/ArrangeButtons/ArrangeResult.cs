using System.Collections.Generic;

namespace Client.Configuration.Rules.ArrangeButtons
{
    /// <summary>
    /// The outcome of arranging buttons: the buttons in their new order, unless the user canceled.
    /// </summary>
    public class ArrangeResult
    {
        public ArrangeResult(bool wasCanceled, IList<ArrangeButton> buttons)
        {
            WasCanceled = wasCanceled;
            Buttons = buttons;
        }

        public bool WasCanceled { get; }

        public IList<ArrangeButton> Buttons { get; }
    }
}
