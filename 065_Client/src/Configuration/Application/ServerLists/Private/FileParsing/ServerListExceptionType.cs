/*
 * Failure categories for server list files: access, I/O, format, duplicates, host or port, and
 * version.
 */
namespace Client.Configuration.Application.ServerLists.Private.FileParsing {
    internal enum ServerListExceptionType {
        UnauthorizedAccess,

        IOError,

        InvalidFormat,

        DuplicateItems,

        HostNameOrPortNotLegal,

        UnsupportedVersion,
    }
}
