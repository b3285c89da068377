/*
 * Returned data plus a success flag; on failure, the data holds a fallback value.
 */
namespace CollectorService.Communication.AcsCommunication.Model;

public record ApiResponse<TResponseData>(TResponseData ResponseData, bool IsOk);
