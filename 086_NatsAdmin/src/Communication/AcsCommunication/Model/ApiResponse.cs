/*
 * Pairs response data with a flag telling whether the call succeeded.
 */
namespace NatsAdmin.Communication.AcsCommunication.Model;

public record ApiResponse<TResponseData>(TResponseData ResponseData, bool IsOk);
