/*
 * Keeps an ordered list of roles in which each role's Index records its own slot, so a role can be
 * found by position or by id. Add appends a role and stamps its slot. FindRoleByIndex relies on
 * that stamp and rejects a mismatch. The indexer setter stores a role without touching its Index,
 * so a role placed through it keeps whatever Index it already had.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class RolesCollectionDto : Dto, IList<RoleDto>
    {
        [DataMember]
        private IList<RoleDto> roles;

        public RolesCollectionDto()
        {
            this.roles = new List<RoleDto>();
        }

        /// <summary>
        /// A linear search that returns the first role with that id, or null when none matches.
        /// </summary>
        public RoleDto FindRoleById(int id)
        {
            foreach (RoleDto role in this.roles)
            {
                if (role.Id == id)
                {
                    return role;
                }
            }
            return null;
        }

        public RoleDto FindRoleByIndex(int index)
        {
            if (index == -1)
            {
                return null;
            }
            
            // Rejects a role whose stored Index differs from its slot, such as one placed through
            // the indexer setter. An index past the end fails in the list before this check.
            if (this.roles[index].Index != index)
            {
                throw new ArgumentException("Role index does not match index key.", "index");
            }

            return this.roles[index];
        }

        public void Add(RoleDto item)
        {
            this.roles.Add(item);
            // Set after the append, so Count - 1 is the new slot: adding to a list of 2 roles
            // gives Index 2.
            item.Index = Count - 1;
        }

        public int IndexOf(RoleDto item)
        {
            throw new System.NotImplementedException("IndexOf");
        }

        public void Insert(int index, RoleDto item)
        {
            throw new System.NotImplementedException("Insert");
        }

        public void RemoveAt(int index)
        {
            throw new System.NotImplementedException("RemoteAt");
        }

        public RoleDto this[int index]
        {
            get
            {
                return this.roles[index];
            }
            set
            {
                this.roles[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return this.roles.Count;
            }
        }

        public void Clear()
        {
            throw new System.NotImplementedException("Clear");
        }

        public bool Contains(RoleDto item)
        {
            throw new System.NotImplementedException("Contains");
        }

        public void CopyTo(RoleDto[] array, int arrayIndex)
        {
            throw new System.NotImplementedException("CopyTo");
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(RoleDto item)
        {
            throw new System.NotImplementedException("Remove");
        }

        public IEnumerator<RoleDto> GetEnumerator()
        {
            return this.roles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.roles.GetEnumerator();
        }
    }
}
