/*
 * Immutable event data describing a key pattern entered on a hotkey device, together with a
 * preview of the function it triggers and whether input is in execution mode.
 */
using System;

namespace Client.Application.Hotkeys.Private.Data
{
    public class KeyPatternEventArgs : EventArgs
    {
        private readonly HotkeyDeviceType deviceType;
        private readonly KeyPatternDO keyPattern;
        private readonly int hashCode;
        private readonly string functionPreview;
        private readonly bool isInExecutionMode;

        public KeyPatternEventArgs(HotkeyDeviceType deviceType, KeyPatternDO keyPattern, string functionPreview, bool executionMode)
        {
            this.deviceType  = deviceType;
            this.keyPattern  = keyPattern;
            // The hash is taken once here, so HashedBinding keeps this value even if the pattern
            // object changes later. A null keyPattern throws at this point.
            this.hashCode    = keyPattern.GetHashCode();
            this.functionPreview = functionPreview;
            this.isInExecutionMode = executionMode;
        }

        public HotkeyDeviceType DeviceType
        {
            get { return this.deviceType; }
        }

        public KeyPatternDO KeyPattern
        {
            get { return this.keyPattern; }
        }

        /// <summary>
        /// Returns the hash taken in the constructor, not a freshly computed one.
        /// </summary>
        public int HashedBinding
        {
            get { return this.hashCode; }
        }

        public string FunctionPreview
        {
            get { return this.functionPreview; }
        }

        public bool IsInExecutionMode
        {
            get { return isInExecutionMode; }
        }
    }
}
