/*
 * Immutable snapshot of one log entry's display fields, all set at once by the constructor.
 */
using System;



namespace Client.Logs.Private

{

  public class LogInfo

  {

    /// <summary>
    /// The group type is the last constructor argument although its property is declared second;
    /// positional callers must follow the parameter order.
    /// </summary>
    public LogInfo(DateTime localTimestamp, string category, string description,

      string userName, string computerName, string windowsUser,string serverName,string logGroupType)

    {

      LocalTimestamp = localTimestamp;

      Category = category;

      Description = description;

      UserName = userName;

      ComputerName = computerName;

      WindowsUser = windowsUser;

      ServerName = serverName;

      LogGroupType = logGroupType;

    }



    public DateTime LocalTimestamp { get; }

    public string LogGroupType { get; }

    public string Category { get; }

    public string Description { get; }

    public string UserName { get; }

    public string ComputerName { get; }

    public string WindowsUser { get; }

    public string ServerName { get; }

  }

}
