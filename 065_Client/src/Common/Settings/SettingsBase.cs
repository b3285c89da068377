using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Client.Common.Settings
{
    /// <summary>
    /// Base of the settings groups: values kept by name (PropertyChanged when one differs), read from and
    /// written to an element with XmlSerializer. Loading copies the stored values onto this instance, so
    /// the single instance the container hands out stays the one in use. The element's children this class does not
    /// read (another generation's class of the same element name) are written back as they were read.
    /// </summary>
    public abstract class SettingsBase : ISettings
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public abstract SettingsKey Key { get; }

        [XmlIgnore]
        public virtual int Version => 1;

        [XmlIgnore]
        public string ElementName => GetType().GetCustomAttribute<XmlRootAttribute>()?.ElementName ?? GetType().Name;

        [XmlIgnore]
        public bool IsLoading { get; private set; }

        [XmlIgnore]
        public bool HasBeenLoaded { get; private set; }

        [XmlAnyElement]
        public XmlElement[] OtherElements { get; set; }

        public void Load(XElement element)
        {
            IsLoading = true;
            try
            {
                if (element == null)
                {
                    LoadDefault();
                }
                else
                {
                    var serializer = new XmlSerializer(GetType(), new XmlRootAttribute(ElementName));
                    using (var reader = element.CreateReader())
                    {
                        CopyFrom(serializer.Deserialize(reader));
                    }
                }

                HasBeenLoaded = true;
            }
            finally
            {
                IsLoading = false;
            }

            LoadCompleted();
        }

        public XElement Save()
        {
            SaveStarting();
            var serializer = new XmlSerializer(GetType(), new XmlRootAttribute(ElementName));
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                serializer.Serialize(writer, this);
            }

            var element = document.Root;
            element.SetAttributeValue("Version", Version);
            return element;
        }

        public virtual void LoadDefault()
        {
        }

        public virtual void LoadCompleted()
        {
        }

        public virtual void SaveStarting()
        {
        }

        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            return values.TryGetValue(propertyName, out var value) && value is T typed ? typed : default(T);
        }

        protected bool Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (values.TryGetValue(propertyName, out var old) && EqualityComparer<T>.Default.Equals((T)old, value))
            {
                return false;
            }

            values[propertyName] = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void CopyFrom(object loaded)
        {
            var properties = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(XmlIgnoreAttribute)));
            foreach (var property in properties)
            {
                property.SetValue(this, property.GetValue(loaded));
            }
        }
    }
}
