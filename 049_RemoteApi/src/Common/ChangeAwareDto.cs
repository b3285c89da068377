#region Import Directives
using System.Runtime.Serialization;
using System.Xml.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Container class that keeps track of any changes on values
    /// </summary>
    [DataContract]
    public class ChangeAwareDto<T> : Dto
    {
        /// <summary>
        /// The fields, not the properties, are the data members, so the changed flag travels with
        /// the value.
        /// </summary>
        [DataMember]
        private T value;
        [DataMember]
        private bool valueChanged;

        /// <summary>
        /// Value stored - setting it marks the value as changed
        /// </summary>
        public T Value
        {
            get { return value; }
            set
            {
                this.value = value;
                // Any assignment marks the value as changed, even the same value again.
                valueChanged = true;
            }
        }

        /// <summary>
        /// True if value has been changed
        /// </summary>
        public bool ValueChanged
        {
            get { return valueChanged; }
            // The public setter lets a receiver clear the flag once the change is applied.
            set { valueChanged = value; }
        }

        /// <summary>
        /// Dummy constructor for serialization
        /// </summary>
        private ChangeAwareDto()
        {
            //Only for serialization
            valueChanged = false;
        }

        /// <summary>
        /// ChangeAwareDto constructor
        /// </summary>
        public ChangeAwareDto(T value)
        {
            // Building with a value does not mark it changed. valueChanged keeps its default of
            // false.
            this.value = value;
        }
    }
}
