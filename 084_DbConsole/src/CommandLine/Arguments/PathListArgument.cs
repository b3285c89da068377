/*
 * List argument that turns each accepted text into a path of the type parameter via its static
 * Create. All created paths share one set of wrapper providers, and the base TrySet rejects empty
 * text.
 */
using DbConsole.CommandLine.Path;

namespace DbConsole.CommandLine.Arguments
{
    internal class PathListArgument<TFileSystemPath> : ListArgument<TFileSystemPath> where TFileSystemPath : IFileSystemPath<TFileSystemPath>
    {
        private IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders;

        public PathListArgument(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders)
        {
            this.fileSystemInfoWrapperProviders = fileSystemInfoWrapperProviders;
        }
        /// <summary>
        /// Called once per successful TrySet, so repeating the option appends one path each time.
        /// </summary>
        protected override TFileSystemPath CreateValue(string value) => TFileSystemPath.Create(fileSystemInfoWrapperProviders, value);

        /// <summary>
        /// Optional and Mandatory return a fresh instance on each call.
        /// </summary>
        public static PathListArgument<TFileSystemPath> Optional(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders) => new PathListArgument<TFileSystemPath>(fileSystemInfoWrapperProviders) { IsOptional = true };
        public static PathListArgument<TFileSystemPath> Mandatory(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders) => new PathListArgument<TFileSystemPath>(fileSystemInfoWrapperProviders) { IsOptional = false };
    }
}
