using System;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Common.AuditLogging.Private;

/// <summary>
/// Writes one user-triggered entry per call to the camera's own server, with the camera as the
/// logged object. The log type set has no ignored call, so that one goes as a detailed log type.
/// </summary>
internal class LiveViewAuditLog : ILiveViewAuditLog
{
    private readonly IAuditLogService auditLogService;

    public LiveViewAuditLog(IAuditLogService auditLogService)
    {
        this.auditLogService = auditLogService;
    }

    public void LiveStreamingStarted(int? cameraId, ServerId serverId)
    {
        auditLogService.PostAuditLog(serverId, DateTime.UtcNow, cameraId, LogType.LiveStreamingStarted);
    }

    public void LiveStreamingStopped(int? cameraId, ServerId serverId)
    {
        auditLogService.PostAuditLog(serverId, DateTime.UtcNow, cameraId, LogType.LiveStreamingStopped);
    }

    public void CallAnswer(IdDto cameraId)
    {
        PostCameraLog(cameraId, LogType.CallAnswer);
    }

    public void CallDecline(IdDto cameraId)
    {
        PostCameraLog(cameraId, LogType.CallDecline);
    }

    public void CallIgnore(IdDto cameraId)
    {
        auditLogService.PostAuditLog(cameraId.ServerId, DateTime.UtcNow, cameraId.Id, DetailedLogType.CallIgnore, LogCategoryType.Camera);
    }

    public void CallEnd(IdDto cameraId)
    {
        PostCameraLog(cameraId, LogType.CallEnd);
    }

    public void SpeakStarted(IdDto cameraId)
    {
        PostCameraLog(cameraId, LogType.SpeakOperationStarted);
    }

    public void SpeakStopped(IdDto cameraId)
    {
        PostCameraLog(cameraId, LogType.SpeakOperationStopped);
    }

    private void PostCameraLog(IdDto cameraId, LogType logType)
    {
        auditLogService.PostAuditLog(cameraId.ServerId, DateTime.UtcNow, cameraId.Id, logType);
    }
}
