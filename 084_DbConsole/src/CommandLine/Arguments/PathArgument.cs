/*
 * Holds one file system path of the type parameter, built from the text by that type's static
 * Create using the stored wrapper providers. No existence check happens here; ParametersValidator
 * checks Exists later.
 */
using DbConsole.CommandLine.Path;

namespace DbConsole.CommandLine.Arguments
{
    internal class PathArgument<TFileSystemPath> : Argument<TFileSystemPath> where TFileSystemPath : IFileSystemPath<TFileSystemPath>
    {
        /// <summary>
        /// Handed to every path this argument creates.
        /// </summary>
        private IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders;

        public PathArgument(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders)
        {
            this.fileSystemInfoWrapperProviders = fileSystemInfoWrapperProviders;
        }
        public override bool TrySet(string value)
        {
            // Empty text is rejected, as for plain text arguments.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            // Each call replaces the previous path.
            Value = TFileSystemPath.Create(fileSystemInfoWrapperProviders, value);
            return true;
        }

        /// <summary>
        /// Optional and Mandatory return a fresh instance on each call.
        /// </summary>
        public static PathArgument<TFileSystemPath> Optional(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders) => new PathArgument<TFileSystemPath>(fileSystemInfoWrapperProviders) { IsOptional = true };
        public static PathArgument<TFileSystemPath> Mandatory(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders) => new PathArgument<TFileSystemPath>(fileSystemInfoWrapperProviders) { IsOptional = false };
    }
}
