/*
 * Immutable record of one alarm's display data: local time, title shown in the UI, description and
 * the name of its server.
 */
using System;



namespace Client.Logs.Private

{

  public class AlarmInfo

  {

    public AlarmInfo(DateTime localTimestamp, string uiTitle, string description, string serverName)

    {

      LocalTimestamp = localTimestamp;

      UITitle = uiTitle;

      Description = description;

      ServerName = serverName;

    }



    public DateTime LocalTimestamp { get; }

    public string UITitle { get; }

    public string Description { get; }

    public string ServerName { get; }

  }

}
