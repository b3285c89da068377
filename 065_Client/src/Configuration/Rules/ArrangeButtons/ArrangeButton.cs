/*
 * Holds a button's optional id, its label and its untoggle label, fixed at construction, and makes
 * copies of itself through ICloneable.
 */
using System;
using Telvonex.Core.Contracts;

namespace Client.Configuration.Rules.ArrangeButtons
{
    public class ArrangeButton : ICloneable
    {
        private readonly int? buttonId;
        private readonly string buttonLabel;
        private readonly string buttonUntoggleLabel;

        /// <summary>
        /// Only the label is passed to the check; the untoggle label defaults to empty but an
        /// explicit null is stored as given.
        /// </summary>
        public ArrangeButton(int? buttonId, string buttonLabel, string buttonUntoggleLabel = "")
        {
            Parameter.RequiresNotNull(buttonLabel);
            this.buttonId = buttonId;
            this.buttonLabel = buttonLabel;
            this.buttonUntoggleLabel = buttonUntoggleLabel;
        }

        public int? ButtonId => this.buttonId;

        public string ButtonLabel => this.buttonLabel;

        public string ButtonUntoggleLabel => this.buttonUntoggleLabel;

        /// <summary>
        /// Returns a new ArrangeButton built from the same three values.
        /// </summary>
        public object Clone() => new ArrangeButton(this.ButtonId, this.ButtonLabel, this.ButtonUntoggleLabel);
    }
}
