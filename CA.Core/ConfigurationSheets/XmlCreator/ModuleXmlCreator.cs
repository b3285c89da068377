namespace CA.Core.ConfigurationSheets.XmlCreator
{
    using System;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// The modules (assemblies) the program has loaded, with their file versions.
    /// </summary>
    public static class ModuleXmlCreator
    {
        public static ConfigurationSheetSection Generate(ConfigurationSheet document)
        {
            var section = document.AddSection("Modules");
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).OrderBy(a => a.GetName().Name))
            {
                var version = assembly.GetName().Version?.ToString() ?? ConfigurationSheetUtilities.NoneValue;
                try
                {
                    if (!string.IsNullOrEmpty(assembly.Location))
                    {
                        version = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion ?? version;
                    }
                }
                catch (NotSupportedException)
                {
                }

                section.AddSetting(assembly.GetName().Name, version);
            }

            return section;
        }
    }
}
