using System;
using System.Collections.Generic;
using System.Linq;
using CA.Core.FeatureToggling.Private;
using Telvonex.Core.Logging;

namespace CA.Core.FeatureToggling
{
    /// <summary>
    /// Sets development toggles from the command line: a toggle of the product given as name or name=true/false
    /// (with or without leading dashes) is switched on or off for this process. No argument switches a licence
    /// warning off (IgnoreLicenseWarnings).
    /// </summary>
    public static class DevelopmentFeaturesConfiguration
    {
        /// <summary>The toggles of the product as CommandLineOptions declarations (optional argument).</summary>
        public static string[] GetAcceptableCommandLineArgs(TelvonexProductType telvonexProductType)
        {
            return DevelopmentFeaturesHelper.GetAvailable(telvonexProductType).Select(name => name + "=?").ToArray();
        }

        public static void Apply(IEnumerable<string> args, TelvonexProductType telvonexProductType)
        {
            var available = new HashSet<string>(DevelopmentFeaturesHelper.GetAvailable(telvonexProductType), StringComparer.OrdinalIgnoreCase);
            available.Remove(nameof(DevelopmentFeatures.IgnoreLicenseWarnings));
            foreach (var arg in args ?? Enumerable.Empty<string>())
            {
                var word = arg.TrimStart('-', '/');
                var separator = word.IndexOf('=');
                var name = separator < 0 ? word : word.Substring(0, separator);
                if (!available.Contains(name))
                    continue;

                var canonicalName = available.First(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (separator >= 0 && !bool.TryParse(word.Substring(separator + 1), out _))
                {
                    Log.Warn("DevelopmentFeatures - ignored {0}: the value must be true or false", arg);
                    continue;
                }

                var isEnabled = separator < 0 || bool.Parse(word.Substring(separator + 1));
                AppContext.SetSwitch(DevelopmentFeaturesHelper.GetSwitchName(canonicalName), isEnabled);
                Log.Info("DevelopmentFeatures - {0} set to {1}", canonicalName, isEnabled);
            }
        }
    }
}
