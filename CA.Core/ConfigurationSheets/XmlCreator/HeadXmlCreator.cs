namespace CA.Core.ConfigurationSheets.XmlCreator
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The head of a configuration sheet: its title, the computer it describes and when it was made (UTC).
    /// </summary>
    public static class HeadXmlCreator
    {
        public static ConfigurationSheetSection Generate(ConfigurationSheet document, string title, string computerName)
        {
            return document.AddSection("Head")
                .AddSetting("Title", title)
                .AddSetting("Computer", computerName)
                .AddSetting("Generated UTC", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }
    }
}
