using System;

namespace Client.Configuration.Application.Settings
{
    /// <summary>
    /// Names of the command line arguments the client reads; changing a value breaks callers that
    /// pass the old name.
    /// </summary>
    public static class CommandLineArguments
    {
        //IP address and port number where the server resides. 
        public const string AddressAndPort = "addressAndPort";

        /// <summary>
        /// The server id argument.
        /// </summary>
        public const string ServerId = "serverid";

        //A value of 0 or 1 that determines if the user wants to be prompted to specify credentials. Otherwise, local logon is attempted. 
        public const string SpecifyCredentials = "specifycredentials";

        //A value of 0 or 1 that indicates that local logon should be used. 
        public const string IsUsingCurrentUser = "isUsingCurrentUser";

        //    A value of 0 or 1 that determines if the client should save myTelvonex credentials for automatic logon and/or showing to the user. 
        public const string IsSavingCredentials = "isSavingCredentials";

        //A value of 0 or 1 that indicates if the server settings was switched and need to commit it 
        public const string Switched = "switched";

        //Name of the server. Default value of ServerName property is same as hostname 
        public const string ServerName = "serverName";

        // UserName of the server.
        public const string UserName = "userName";

        // Password of the server.
        public const string Password = "password";

        // Version of the arguments
        public const string ArgumentVersion = "argumentVersion";

        // Used to forward location of the older version of the previous.xml file, as this has been deprecated and moved
        // to neighbouring directories than AppData
        public const string PreviousServersPath = "previousServersPath";
    }
}
