/*
 * A text box that accepts only integer text up to a maximum read from a delegate, and reverts any
 * other edit to the last accepted text. Text below the minimum is kept but greyed out and reported
 * through IsValueValid as not valid, while IntegerValue holds the number of the last accepted
 * text. Accepted text loses its leading zeros. The foreground is black only while the box is
 * enabled and the text passes both limits.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class TextBoxIntMinMax : TextBox
    {
        public int IntegerValue { get; private set;}
        public bool IsValueValid { get; private set;}
        private readonly Func<int> getMinValue;
        private readonly Func<int> getMaxValue;
        /// <summary>
        /// Set while OnTextChanged runs, because AcceptInput and DiscardInput rewrite Text and
        /// would otherwise re-enter the handler.
        /// </summary>
        private bool onTextBoxChangedIsRunning;
        private bool isTextValid;
        /// <summary>
        /// The last text that passed the check; a rejected edit restores it.
        /// </summary>
        private string latestText = "";

        public TextBoxIntMinMax(Func<int> getMinValue, Func<int> getMaxValue)
        {
            this.getMinValue = getMinValue;
            this.getMaxValue = getMaxValue;
            IntegerValue = 0;
            IsValueValid = false;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            TextWrapping = TextWrapping.NoWrap;
            TextChanged += OnTextChanged;
            IsEnabledChanged += OnIsEnabledChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            if (onTextBoxChangedIsRunning)
            {
                return;
            }
            onTextBoxChangedIsRunning = true;
            // int.TryParse fails for letters or for numbers beyond int range, such as
            // "99999999999", and those edits are undone. It accepts a sign, so "-5" with a minimum
            // of 1 is kept but greyed.
            var isCurrentTextValidInt = int.TryParse(Text, out var currentTextValidInt);
            bool textBelowMin = isCurrentTextValidInt && currentTextValidInt < getMinValue();
            bool textAboveMax = isCurrentTextValidInt && currentTextValidInt > getMaxValue();
            var isTextValidInRangeOrNull = Text.Length == 0 || isCurrentTextValidInt && !textAboveMax;
            isTextValid = isTextValidInRangeOrNull && !textBelowMin;
            // Equivalent to isTextValidInRangeOrNull alone; below-minimum text is accepted but
            // left grey and not counted as valid.
            if (isTextValid || isTextValidInRangeOrNull)
            {
                AcceptInput();
                // For empty text TryParse leaves 0, so IntegerValue becomes 0 with IsValueValid
                // false.
                IntegerValue = currentTextValidInt;
                IsValueValid = isTextValid && isCurrentTextValidInt;
            }
            else
            {
                // Example with max 600 and text "600": typing 0 at the end gives "6000", which is
                // over the limit. The text goes back to "600" with the caret at the change offset
                // 3.
                var lastTextChange = args.Changes.LastOrDefault();
                DiscardInput(lastTextChange);
                // The restored text is rechecked against both limits, so a restored value below
                // the minimum stays not valid.
                isTextValid = int.TryParse(Text, out var restoredValue) && restoredValue >= getMinValue()
                    && restoredValue <= getMaxValue();
                IsValueValid = isTextValid;
                UpdateGrayOut();
            }
            onTextBoxChangedIsRunning = false;
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            UpdateGrayOut();
        }

        private void AcceptInput()
        {
            var leadingZerosCount = CountLeadingZeros(Text);
            if (leadingZerosCount > 0)
            {
                // Selection is saved first because assigning Text resets it.
                var oldSelectionStart = SelectionStart;
                var oldSelectionLength = SelectionLength;
                Text = Text.Substring(leadingZerosCount);
                var oldSelectionEnd = oldSelectionStart + oldSelectionLength;
                var newSelectionStart = Math.Max(0, oldSelectionStart - leadingZerosCount);
                // Both selection ends move left by the number of removed zeros, clamped at 0. For
                // example, a caret at 3 in "007" ends at 1, right after the 7.
                var newSelectionEnd = Math.Max(0, oldSelectionEnd - leadingZerosCount);
                var newSelectionLength = newSelectionEnd - newSelectionStart;
                SelectionStart = newSelectionStart;
                SelectionLength = newSelectionLength;
            }
            latestText = Text;
            UpdateGrayOut();
        }

        private void DiscardInput(TextChange? textChange)
        {
            Text = latestText;
            if (textChange == null)
            {
                return;
            }
            // Selects the span the rejected change had removed, or just places the caret at its
            // offset when the change only inserted text.
            SelectionStart = textChange.Offset;
            SelectionLength = textChange.RemovedLength;
        }

        private void UpdateGrayOut()
        {
            // A disabled box is greyed regardless of its text.
            if (IsEnabled && isTextValid)
            {
                Foreground = Brushes.Black;
            }
            else
            {
                Foreground = Brushes.LightGray;
            }
        }

        private static int CountLeadingZeros(string s)
        {
            var index = 0;
            // Stops one short of the end, so at least one character remains. "007" gives 2 and
            // becomes "7", "000" gives 2 and becomes "0", and "-07" gives 0 because the sign comes
            // first.
            while (index + 1 < s.Length && s[index] == '0')
            {
                index++;
            }
            return index;
        }
    }
}
