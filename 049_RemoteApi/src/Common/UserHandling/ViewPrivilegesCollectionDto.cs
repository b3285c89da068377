namespace WindowsClientApi.Common.UserHandling
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for a collection of ViewPrivilegesDto
    /// </summary>
    [DataContract]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Dto object should have Dto as ending and not Collection.")]
    public class ViewPrivilegesCollectionDto : Dto, IList<ViewPrivilegesDto>
    {
        /// <summary>
        /// Only this private field is a data member, so the serializer sends the inner list rather
        /// than treating this class as a collection.
        /// </summary>
        [DataMember]
        private IList<ViewPrivilegesDto> privileges;

        /// <summary>
        /// Creates a new instance of ViewPrivilegesCollectionDto
        /// </summary>
        public ViewPrivilegesCollectionDto()
        {
            // The list is created here, but deserialization does not run constructors, so its
            // value then comes only from the serialized member.
            this.privileges = new List<ViewPrivilegesDto>();
        }

        /// <summary>
        /// Count of ViewPrivilegesDto entries
        /// </summary>
        public int Count
        {
            get
            {
                return this.privileges.Count;
            }
        }

        /// <summary>
        /// Returns whether the collection is read-only or not
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // The collection is always writable; every mutator passes straight through to the
                // inner list.
                return false;
            }
        }

        /// <summary>
        /// Index to get/set an entry
        /// </summary>
        public ViewPrivilegesDto this[int index]
        {
            get
            {
                // An index outside 0 to Count minus 1 throws ArgumentOutOfRangeException.
                return this.privileges[index];
            }

            set
            {
                this.privileges[index] = value;
            }
        }

        /// <summary>
        /// Finds the index of a privilege
        /// </summary>
        public int IndexOf(ViewPrivilegesDto item)
        {
            // This returns -1 when the item is absent; matching uses the Equals of
            // ViewPrivilegesDto.
            return this.privileges.IndexOf(item);
        }

        /// <summary>
        /// Inserts a privilege in the list
        /// </summary>
        public void Insert(int index, ViewPrivilegesDto item)
        {
            // An index equal to Count appends; a larger one throws.
            this.privileges.Insert(index, item);
        }

        /// <summary>
        /// Removes a privilege at a given index
        /// </summary>
        public void RemoveAt(int index)
        {
            this.privileges.RemoveAt(index);
        }

        /// <summary>
        /// Adds a privilege in the list
        /// </summary>
        public void Add(ViewPrivilegesDto item)
        {
            this.privileges.Add(item);
        }

        /// <summary>
        /// Removes all privileges in the list
        /// </summary>
        public void Clear()
        {
            this.privileges.Clear();
        }

        /// <summary>
        /// Checks if a privilege is in the list
        /// </summary>
        public bool Contains(ViewPrivilegesDto item)
        {
            // Matching uses the Equals of ViewPrivilegesDto, which here is reference equality
            // unless it is overridden.
            return this.privileges.Contains(item);
        }

        /// <summary>
        /// Copies the entries in the list to an array
        /// </summary>
        public void CopyTo(ViewPrivilegesDto[] array, int arrayIndex)
        {
            // This throws if the array is too small to take all entries from arrayIndex on.
            this.privileges.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes a privilege from the list
        /// </summary>
        public bool Remove(ViewPrivilegesDto item)
        {
            // This returns false when the item is not found, and removes only the first match.
            return this.privileges.Remove(item);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection
        /// </summary>
        public System.Collections.Generic.IEnumerator<ViewPrivilegesDto> GetEnumerator()
        {
            // Changing the list while enumerating makes the enumerator throw.
            return this.privileges.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.privileges.GetEnumerator();
        }
    }
}
