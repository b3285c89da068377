/*
 * A serializable list of CameraPrivilegesDto items that implements IList by forwarding every call
 * to a private list. As a Dto it also carries a server id, so the whole collection travels as one
 * data contract object while callers use it like an ordinary list. Index errors, the equality used
 * by IndexOf, Contains and Remove, and enumeration all behave as the inner list's do.
 */
#region Import Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    [SuppressMessage("Microsoft.Naming", 
                     "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CameraPrivilegesCollectionDto : Dto, IList<CameraPrivilegesDto>
    {
        /// <summary>
        /// Holds every item; each IList member below delegates to it.
        /// </summary>
        [DataMember]
        private IList<CameraPrivilegesDto> privileges;

        /// <summary>
        /// The data contract serializer doesn't run constructors on deserialization, so after a
        /// round trip the list comes from the serialized data, not from this new List.
        /// </summary>
        public CameraPrivilegesCollectionDto()
        {
            privileges = new List<CameraPrivilegesDto>();
        }

        #region IList<Privilege> Members

        public int IndexOf(CameraPrivilegesDto item)
        {
            return privileges.IndexOf(item);
        }

        public void Insert(int index, CameraPrivilegesDto item)
        {
            privileges.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            privileges.RemoveAt(index);
        }

        public CameraPrivilegesDto this[int index]
        {
            get { return privileges[index]; }
            set { privileges[index] = value; }
        }

        #endregion

        #region ICollection<Privilege> Members

        public void Add(CameraPrivilegesDto item)
        {
            privileges.Add(item);
        }

        public void Clear()
        {
            privileges.Clear();
        }

        public bool Contains(CameraPrivilegesDto item)
        {
            return privileges.Contains(item);
        }

        public void CopyTo(CameraPrivilegesDto[] array, int arrayIndex)
        {
            privileges.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return privileges.Count; }
        }

        /// <summary>
        /// Always false, so callers may add, insert and remove items.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(CameraPrivilegesDto item)
        {
            return privileges.Remove(item);
        }

        #endregion

        #region IEnumerable<Privilege> Members

        public IEnumerator<CameraPrivilegesDto> GetEnumerator()
        {
            return privileges.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Non-generic enumerator for IEnumerable callers, served by the same inner list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return privileges.GetEnumerator();
        }

        #endregion
    }
}
