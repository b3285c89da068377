namespace LogTranslation.Private
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// How one log type reads: a template whose {0}, {1}... take the values of <see cref="LogKeys"/> in
    /// order (a key missing from the entry reads "-"), or a delegate that builds the whole text.
    /// </summary>
    internal class LogValue
    {
        private const string DefaultValue = "-";

        private readonly GetTranslationFunc translationFunc;

        public LogValue(string translation, params LogKey[] logKeys)
        {
            this.Translation = translation;
            this.LogKeys = logKeys ?? new LogKey[0];
            this.KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>();
        }

        public LogValue(GetTranslationFunc translationFunc)
        {
            this.translationFunc = translationFunc;
            this.LogKeys = new LogKey[0];
            this.KeyTranslations = new Dictionary<LogKey, GetKeyTranslationFunc>();
        }

        /// <summary>
        /// The template; null when the text comes from a delegate.
        /// </summary>
        public string Translation { get; }

        public IReadOnlyList<LogKey> LogKeys { get; }

        /// <summary>
        /// Keys whose stored value is itself translated (an enum number, a flag) before it goes into
        /// the template.
        /// </summary>
        public Dictionary<LogKey, GetKeyTranslationFunc> KeyTranslations { get; set; }

        public string ToDescription(IDictionary<LogKey, string> keys, object param = null)
        {
            if (this.translationFunc != null)
            {
                return this.translationFunc(keys, param);
            }

            var values = this.LogKeys.Select(key => (object)this.GetValue(keys, key)).ToArray();
            return values.Length == 0 ? this.Translation : string.Format(CultureInfo.CurrentCulture, this.Translation, values);
        }

        private string GetValue(IDictionary<LogKey, string> keys, LogKey key)
        {
            keys.TryGetValue(key, out var value);
            if (this.KeyTranslations != null && this.KeyTranslations.TryGetValue(key, out var keyTranslation))
            {
                return keyTranslation(keys, value) ?? value ?? DefaultValue;
            }

            return value ?? DefaultValue;
        }
    }
}
