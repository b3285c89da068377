/*
 * Mutable holder of a string key and value, used by FormParameters. Neither property checks for
 * null, though FormParameters.Add rejects a null key.
 */
namespace Telvonex.Net
{
    public class KeyValuePair
    {
        private string key;
        private string value;

        public KeyValuePair(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key
        {
            get => key;
            set => key = value;
        }

        public string Value
        {
            get => value;
            set => this.value = value;
        }
    }
}
