using System;
using System.Xml.Linq;

namespace Client.Common.Settings
{
    /// <summary>
    /// One step of a settings group's element layout, From one version To the next.
    /// </summary>
    public abstract class SettingUpgradeBase : ISettingUpgrade
    {
        public abstract int From { get; }

        public abstract int To { get; }

        public abstract Type SettingType { get; }

        /// <summary>
        /// Returns the upgraded element, or null when the element needs no change.
        /// </summary>
        public abstract XElement Upgrade(XElement element, XElement rootElement);

        public virtual void CleanUp()
        {
        }

        /// <summary>
        /// Copies the child element called name from source into target, when source has one.
        /// </summary>
        protected static void CopySubElement(XElement target, XElement source, string name)
        {
            var child = source?.Element(name);
            if (child != null && target != null)
            {
                target.Add(new XElement(child));
            }
        }

        /// <summary>
        /// Copies the child element called oldName from source into target under newName, when
        /// source has one.
        /// </summary>
        protected static void CopySubElement(XElement target, XElement source, string oldName, string newName)
        {
            var child = source?.Element(oldName);
            if (child != null && target != null)
            {
                target.Add(new XElement(newName, child.Attributes(), child.Nodes()));
            }
        }
    }
}
