/*
 * Temporarily switches the current thread's UI and formatting culture to the given culture and
 * restores both on Dispose, so it is used as a using block on one thread. A null culture makes it
 * a no-op.
 */
using System;
using System.Globalization;
using System.Threading;
using Telvonex.Core.Logging;

namespace LogTranslation
{
    public sealed class LanguageScope : IDisposable
    {
        private readonly CultureInfo oldUI;
        private readonly CultureInfo oldCurrent;
        private readonly CultureInfo scope;

        public LanguageScope(CultureInfo culture)
        {
            scope = culture;
            if (scope == null)
            {
                // Leaves oldUI null, which Dispose uses as its signal to restore nothing.
                return;
            }

            oldUI = System.Threading.Thread.CurrentThread.CurrentUICulture;
            oldCurrent = Thread.CurrentThread.CurrentCulture;

            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;

            Log.Trace("Setting culture to {0} from ui culture: {1} and current culture: {2}",
                culture, oldUI, oldCurrent);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            // oldUI is null only when the constructor got a null culture; in that case nothing was
            // changed.
            if (oldUI == null)
            {
                return;
            }

            // Sets CurrentThread, so disposing on a different thread would change that thread's
            // cultures instead.
            System.Threading.Thread.CurrentThread.CurrentUICulture = oldUI;
            System.Threading.Thread.CurrentThread.CurrentCulture = oldCurrent;

            Log.Trace("Resetting ui culture: {0} and current culture: {1} from {2}",
                oldUI, oldCurrent, scope);
        }
    }
}
