/*
 * Lists the audit logging modes a view frame can be in.
 */
namespace Client.LiveView.Views.Private.UI
{
    public enum ViewFrameAuditLogState
    {
        Logging,
        OnlyLogStart,
        LogStop,
        NoLogging
    }
}
