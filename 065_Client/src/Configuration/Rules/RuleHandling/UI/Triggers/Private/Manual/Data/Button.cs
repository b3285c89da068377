/*
 * Describes a manual trigger button by an optional id, a label and an optional untoggle label. The
 * values are set once through the constructor, and Clone builds a copy from them.
 */
using System;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data
{
    public class Button : ICloneable
    {
        public Button(int? buttonId, string buttonLabel, string buttonUntoggleLabel = null)
        {
            this.ButtonId = buttonId;
            this.ButtonLabel = buttonLabel;
            this.ButtonUntoggleLabel = buttonUntoggleLabel;
        }

        /// <summary>
        /// Camera rows match buttons by this id alone, so buttons with equal ids, including two
        /// null ids, count as the same button.
        /// </summary>
        public int? ButtonId { get; private set; }

        public string ButtonLabel { get; private set; }

        public string ButtonUntoggleLabel { get; private set; }

        #region ICloneable Members
        public object Clone()
        {
            return new Button(this.ButtonId, this.ButtonLabel, this.ButtonUntoggleLabel);
        }
        #endregion
    }
}
