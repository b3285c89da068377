/*
 * Wraps a call duration; a Value of zero marks it as infinite.
 */
namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    public class MaxCallDuration
    {
        public MaxCallDuration(int value)
        {
            Value = value;
        }
        public int Value { get; }
        public bool IsInfinite => Value == 0;
    }
}
