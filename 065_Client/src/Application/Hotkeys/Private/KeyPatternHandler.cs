/*
 * Builds a hotkey key pattern string that keys are appended to, trimmed from and cleared. Each
 * change raises KeyPatternUpdated, which carries the function name the interpreter maps to the
 * current pattern. TryExecuteKeyPattern asks the interpreter for the hotkey matching the pattern
 * and invokes its function with the stored parameter.
 */
namespace Client.Application.Hotkeys.Private
{
    using System;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.Hotkeys.Private.Data;

    [SingleInstance]
    public class KeyPatternHandler : IKeyPatternHandler
    {
        private readonly IHotkeyInterpreter hotkeyInterpreter;

        public KeyPatternHandler(IHotkeyInterpreter hotkeyInterpreter)
        {
            this.hotkeyInterpreter = hotkeyInterpreter;
            this.KeyPattern = new KeyPatternDO();
        }

        public event EventHandler<KeyPatternEventArgs> KeyPatternUpdated;

        public KeyPatternDO KeyPattern { get; private set; }

        /// <summary>
        /// Execution mode is held by the interpreter, not by this class.
        /// </summary>
        public bool IsInExecutionMode
        {
            get
            {
                return this.hotkeyInterpreter.IsInExecutionMode;
            }

            set
            {
                this.hotkeyInterpreter.IsInExecutionMode = value;
            }
        }

        public HotkeyDeviceType DeviceInConfiguration { get; set; }

        public bool TryExecuteKeyPattern()
        {
            HotkeyDO executionHotkeyDo = this.hotkeyInterpreter.GetExecutionHotkey(this.KeyPattern.Pattern);
            if (executionHotkeyDo == null)
            {
                return false;
            }

            // In execution mode, a matched pattern is cleared before the function check, so it is
            // cleared even when no function runs.
            if (this.IsInExecutionMode)
            {
                this.Clear();
            }

            if (executionHotkeyDo.HotkeyFunction == null || executionHotkeyDo.HotkeyFunction.Function == null)
            {
                return false;
            }

            return executionHotkeyDo.HotkeyFunction.Function.Invoke(executionHotkeyDo.FunctionParameter);
        }

        public string GetFunctionName()
        {
            return this.hotkeyInterpreter.GetFunctionName(this.KeyPattern.Pattern);
        }

        public void Clear()
        {
            // An empty pattern returns early, so clearing twice raises only one event.
            if (string.IsNullOrEmpty(this.KeyPattern.Pattern))
            {
                return;
            }

            this.KeyPattern.Pattern = string.Empty;
            this.SendKeyPatternUpdatedEvent(HotkeyDeviceType.Any, false, true);
        }

        public void AddKey(string newKey, HotkeyDeviceType deviceType, bool patternComplete)
        {
            this.AddKey(newKey, deviceType, patternComplete, true);
        }

        public void AddKey(string newKey, HotkeyDeviceType deviceType, bool patternComplete, bool addSeparator)
        {
            // No separator is added before the first key, or when addSeparator is false; in that
            // case the key is joined directly onto the previous text.
            if (string.IsNullOrEmpty(this.KeyPattern.Pattern) || !addSeparator)
            {
                this.KeyPattern.Pattern += newKey;
            }
            else
            {
                this.KeyPattern.Pattern += KeyPatternDO.Separator + newKey;
            }

            this.SendKeyPatternUpdatedEvent(deviceType, patternComplete, false);
        }

        public void RemoveLastKey(HotkeyDeviceType deviceType)
        {
            if (string.IsNullOrEmpty(this.KeyPattern.Pattern))
            {
                return;
            }

            // The pattern is cut at its last separator: "k1", separator, "k2" becomes "k1". With
            // no separator the index becomes 0 and the whole pattern is removed. The comparison
            // uses the current culture.
            var separatorIndex = this.KeyPattern.Pattern.LastIndexOf(KeyPatternDO.Separator, StringComparison.CurrentCulture);
            if (separatorIndex == -1)
            {
                separatorIndex = 0;
            }

            this.KeyPattern.Pattern = this.KeyPattern.Pattern.Remove(separatorIndex);

            // After removal, the pattern counts as complete if it still holds a separator, and as
            // cleared if it is now empty.
            this.SendKeyPatternUpdatedEvent(deviceType, this.KeyPattern.Pattern.Contains(KeyPatternDO.Separator), string.IsNullOrEmpty(this.KeyPattern.Pattern));
        }

        public bool Contains(string value)
        {
            return this.KeyPattern.Pattern.Contains(value);
        }

        /// <summary>
        /// Setting the pattern directly raises no update event.
        /// </summary>
        public void SetKeyPattern(string pattern)
        {
            this.KeyPattern.Pattern = pattern;
        }

        private void SendKeyPatternUpdatedEvent(HotkeyDeviceType deviceType, bool isPatternComplete, bool isPatternCleared)
        {
            // With no subscribers the method returns early, and the complete and cleared flags on
            // KeyPattern are left unchanged.
            if (this.KeyPatternUpdated == null)
            {
                return;
            }

            var functionName = string.Empty;
            functionName = this.hotkeyInterpreter.GetFunctionName(this.KeyPattern.Pattern);

            this.KeyPattern.IsPatternComplete = isPatternComplete;
            this.KeyPattern.IsPatternCleared = isPatternCleared;
            // The event passes the handler's own KeyPattern instance, so subscribers see later
            // changes to it.
            this.KeyPatternUpdated(this, new KeyPatternEventArgs(deviceType, this.KeyPattern, functionName, this.hotkeyInterpreter.IsInExecutionMode));
        }
    }
}
