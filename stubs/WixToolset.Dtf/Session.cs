// Stand-in for WixToolset.Dtf.WindowsInstaller.Session: the installer's properties, log, database and messages.
// The caller (a test or an example host) plays Windows Installer: it fills the properties, reads the log and
// answers messages through MessageHandler (no handler: no UI, MessageResult.None as in a silent install).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WixToolset.Dtf.WindowsInstaller
{
    public class Session : IDisposable
    {
        private readonly Dictionary<string, string> properties;

        public Session(IDictionary<string, string> properties = null, Action<string> log = null)
        {
            this.properties = new Dictionary<string, string>(properties ?? new Dictionary<string, string>(), StringComparer.Ordinal);
            LogSink = log ?? (message => { });
        }

        public Action<string> LogSink { get; set; }

        public Func<InstallMessage, Record, MessageResult> MessageHandler { get; set; }

        public Database Database { get; } = new Database();

        /// <summary>An unset property reads as the empty string, as in Windows Installer.</summary>
        public string this[string property]
        {
            get => properties.TryGetValue(property, out var value) ? value : string.Empty;
            set => properties[property] = value ?? string.Empty;
        }

        /// <summary>Deferred actions see only this: the property CustomActionData, parsed.</summary>
        public CustomActionData CustomActionData => new CustomActionData(this["CustomActionData"]);

        public void Log(string msg) => LogSink(msg);

        public void Log(string format, params object[] args) => LogSink(string.Format(CultureInfo.InvariantCulture, format, args));

        public MessageResult Message(InstallMessage messageType, Record record) =>
            MessageHandler?.Invoke(messageType, record) ?? MessageResult.None;

        /// <summary>
        /// Conditions of property names joined by AND / OR with NOT: a property is true when set and not empty.
        /// </summary>
        public bool EvaluateCondition(string condition)
        {
            return condition.Split(new[] { " OR " }, StringSplitOptions.None)
                .Any(alternative => alternative.Split(new[] { " AND " }, StringSplitOptions.None).All(EvaluateTerm));
        }

        /// <summary>Ends the action's use of the session handle; the properties stay readable.</summary>
        public void Dispose()
        {
        }

        private bool EvaluateTerm(string term)
        {
            term = term.Trim();
            if (term.StartsWith("NOT ", StringComparison.Ordinal))
                return !EvaluateTerm(term.Substring(4));
            return !string.IsNullOrEmpty(this[term]);
        }
    }
}
