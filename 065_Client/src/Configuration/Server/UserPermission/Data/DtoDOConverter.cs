/*
 * Converts between the server API's transfer objects and the client's own permission types.
 * Privilege DTOs become change-notifying privilege objects field by field, a DomainScope becomes
 * the matching search type, and an AuthorizationRuleDO becomes either a group or a user rule DTO.
 */
using System;
using Client.Configuration.Server.UserPermission.Private;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling;
using PrincipalIdentity = WindowsClientApi.Common.UserHandling.PrincipalIdentity;


#pragma warning disable CA1510 // False positive

namespace Client.Configuration.Server.UserPermission.Data;

public static class DtoDOConverter
{
    public static TotalUserCameraPrivileges ConvertToTotalUserCameraPrivilegesDO(PrincipalIdentity.TotalUserCameraPrivilegesDto dto)
    {
        // A null DTO yields null instead of an object with default privileges, so callers must
        // handle a missing result.
        return dto is null ? null : new TotalUserCameraPrivileges
        {
            HasLiveAccess = dto.HasLiveAccess,
            HasPlaybackAccess = dto.HasPlaybackAccess,
            HasPtzAccess = dto.HasPtzAccess,
            HasAudioInAccess = dto.HasAudioInAccess,
            HasAudioOutAccess = dto.HasAudioOutAccess,
            HasManualRecordingAccess = dto.HasManualRecordingAccess,
            IsExportPrevented = dto.IsExportPrevented,
            IsIncidentReportEnabled = dto.IsIncidentReportEnabled,
            IsSnapshotPrevented = dto.IsSnapshotPrevented,
            HasAccess = dto.HasAccess,
            PlaybackTimeLimit = dto.PlaybackTimeLimit
        };
    }

    public static TotalUserIOPortPrivileges ConvertToTotalUserIOPortPrivileges(PrincipalIdentity.TotalUserIOPrivilegesDto dto)
    {
        return dto is null ? null : new TotalUserIOPortPrivileges
        {
            HasReadAccess = dto.HasReadAccess,
            HasWriteAccess = dto.HasWriteAccess
        };
    }

    public static WindowsClientApi.Common.UserSearch.ServerSearchTypeDto ConvertToServerSearchTypeDto(DomainScope scope)
    {
        // Only the three scopes listed map to a search type; any other value, such as an undefined
        // integer cast to DomainScope, throws InvalidOperationException.
        return scope switch
        {
            DomainScope.LocalServer => WindowsClientApi.Common.UserSearch.ServerSearchTypeDto.Local,
            DomainScope.Domain => WindowsClientApi.Common.UserSearch.ServerSearchTypeDto.Domain,
            DomainScope.Entra => WindowsClientApi.Common.UserSearch.ServerSearchTypeDto.Entra,
            _ => throw new InvalidOperationException()
        };
    }

    public static AuthorizationRuleDto ConvertToAuthorizationDto(AuthorizationRuleDO authorizationRuleDO)
    {
        // IsGroup alone picks the DTO type; both branches pass the same fields in the same order,
        // so a new field must be added to both. The argument must not be null, since IsGroup is
        // read unconditionally.
        return authorizationRuleDO.IsGroup
            ? new GroupAuthorizationRuleDto(0, 0, authorizationRuleDO.Name, authorizationRuleDO.Domain,
                authorizationRuleDO.Sid, authorizationRuleDO.IsLocal, authorizationRuleDO.Details,
                authorizationRuleDO.IsProtected)
            : new UserAuthorizationRuleDto(0, 0, authorizationRuleDO.Name, authorizationRuleDO.Domain,
                authorizationRuleDO.Sid, authorizationRuleDO.IsLocal, authorizationRuleDO.Details,
                authorizationRuleDO.IsProtected);
    }
}
