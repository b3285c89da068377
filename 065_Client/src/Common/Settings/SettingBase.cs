using System.Xml.Serialization;

namespace Client.Common.Settings
{
    /// <summary>
    /// A user settings group that names its own file (FilePath) and whether it is stored flat, as the hotkey settings
    /// do; it is read and written like the other user settings groups.
    /// </summary>
    public abstract class SettingBase : UserSettingsBase
    {
        [XmlIgnore]
        public abstract string FilePath { get; }

        [XmlIgnore]
        public virtual bool IsFlat => false;
    }
}
