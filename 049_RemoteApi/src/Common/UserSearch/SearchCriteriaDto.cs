/*
 * Transfer object holding the parameters of a user and group search: where to search, the
 * keywords, and whether users, groups or both are wanted. Unlike most Dtos here, it takes the
 * server id explicitly.
 */
#region Import Directives
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
#endregion
namespace WindowsClientApi.Common.UserSearch
{
    [DataContract]
    public class SearchCriteriaDto : Dto
    {
        public SearchCriteriaDto(Guid serverId, ServerSearchTypeDto serverSearchTypeDto, IList<string> searchKeywords, bool includeUsers, bool includeGroups) : base(serverId)
        {
            ServerSearchTypeDto = serverSearchTypeDto;
            // The caller's list is stored by reference, so later changes to it show through.
            SearchKeywords = searchKeywords;
            IncludeUsers = includeUsers;
            IncludeGroups = includeGroups;
        }
        [DataMember]
        public ServerSearchTypeDto ServerSearchTypeDto { get; private set; }
        [DataMember]
        public IList<string> SearchKeywords { get; private set; }
        [DataMember]
        public bool IncludeUsers { get; private set; }
        [DataMember]
        public bool IncludeGroups { get; private set; }
    }
}
