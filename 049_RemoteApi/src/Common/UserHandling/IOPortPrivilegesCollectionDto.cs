/*
 * Wraps a list of per-port privilege entries in a serializable object that also presents itself as
 * IList<IOPortPrivilegesDto>. Add, the indexer, Count and enumeration pass straight through to the
 * inner list, which the constructor creates empty. The inner list, not the wrapper, is the
 * serialized member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class IOPortPrivilegesCollectionDto : Dto, IList<IOPortPrivilegesDto>
    {
        [DataMember]
        private IList<IOPortPrivilegesDto> privileges;

        public IOPortPrivilegesCollectionDto()
        {
            this.privileges = new List<IOPortPrivilegesDto>();
        }

        public int IndexOf(IOPortPrivilegesDto item)
        {
            throw new System.NotImplementedException("IndexOf");
        }

        public void Insert(int index, IOPortPrivilegesDto item)
        {
            throw new System.NotImplementedException("Insert");
        }
        public void RemoveAt(int index)
        {
            throw new System.NotImplementedException("RemoveAt");
        }

        /// <summary>
        /// Index checks come from the inner list, so reading or writing outside 0 to Count - 1
        /// fails there.
        /// </summary>
        public IOPortPrivilegesDto this[int index]
        {
            get
            {
                return this.privileges[index];
            }
            set
            {
                this.privileges[index] = value;
            }
        }
        /// <summary>
        /// Appends at the end with no duplicate check, so the same port entry can be listed twice.
        /// </summary>
        public void Add(IOPortPrivilegesDto item)
        {
            this.privileges.Add(item);
        }

        public void Clear()
        {
            throw new System.NotImplementedException("Clear");
        }

        public bool Contains(IOPortPrivilegesDto item)
        {
            throw new System.NotImplementedException("Contains");
        }

        public void CopyTo(IOPortPrivilegesDto[] array, int arrayIndex)
        {
            throw new System.NotImplementedException("CopyTo");
        }

        public int Count
        {
            get
            {
                return this.privileges.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(IOPortPrivilegesDto item)
        {
            throw new System.NotImplementedException("Remove");
        }

        /// <summary>
        /// Yields the entries in the inner list's order, which is the order they were added.
        /// </summary>
        public IEnumerator<IOPortPrivilegesDto> GetEnumerator()
        {
            return this.privileges.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.privileges.GetEnumerator();
        }
    }
}
