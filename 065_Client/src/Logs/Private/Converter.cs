/*
 * Turns log models into plain LogInfo records by handing ToLogInfo to the Convert extension on the
 * input sequence.
 */
using System.Collections.Generic;





namespace Client.Logs.Private

{
  internal static class Converter

  {

    internal static IEnumerable<LogInfo> ToLogInfoList(IEnumerable<ILogModel> logDOList)

    {

      return logDOList.Convert(ToLogInfo);

    }

    

    /// <summary>
    /// Argument order must match the LogInfo constructor, where server name and group type come
    /// last.
    /// </summary>
    private static LogInfo ToLogInfo(ILogModel logModel)

    {

      return new LogInfo(logModel.LocalTimestamp, logModel.Category, logModel.Description,

        logModel.UserName, logModel.ComputerName, logModel.WindowsUser, logModel.ServerName,logModel.LogGroupType);

    }

  }

}
