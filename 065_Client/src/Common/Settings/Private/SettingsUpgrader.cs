using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Runs the upgrade steps of a settings group, in order, from the stored element's version up to
    /// the group's version.
    /// </summary>
    internal class SettingsUpgrader : ISettingsUpgrader
    {
        private readonly IReadOnlyList<ISettingUpgrade> upgrades;

        private readonly List<ISettingUpgrade> applied = new List<ISettingUpgrade>();

        public SettingsUpgrader(IReadOnlyList<ISettingUpgrade> upgrades)
        {
            this.upgrades = upgrades;
        }

        public bool IsUpgraded => applied.Count > 0;

        public XElement Upgrade(ISettings setting, XElement element, XElement rootElement)
        {
            var version = (int?)element?.Attribute("Version") ?? 0;
            var steps = upgrades
                .Where(u => u.SettingType.IsInstanceOfType(setting) && u.From >= version && u.To <= setting.Version)
                .OrderBy(u => u.From);

            foreach (var step in steps)
            {
                var upgraded = step.Upgrade(element, rootElement);
                if (upgraded != null)
                {
                    element = upgraded;
                    applied.Add(step);
                }
            }

            return element;
        }

        public void CleanUp()
        {
            applied.ForEach(u => u.CleanUp());
            applied.Clear();
        }
    }
}
