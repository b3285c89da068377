using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace SetAcsPath.Tests
{
    public class SetAcsPathTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "SetAcsPathTests-" + Guid.NewGuid().ToString("N"));

        private static readonly MethodInfo Main = Assembly.Load("SetAcsPath").EntryPoint;

        private static void RunMain(params string[] args)
        {
            try
            {
                Main.Invoke(null, new object[] { args });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void NewFolder_IsCreatedWithMissingParents_QuotesStripped()
        {
            var path = Path.Combine(root, "Telvonex", "Data");

            RunMain("\"" + path + "'");

            Assert.True(Directory.Exists(path));
        }

        [Fact]
        public void WrongArgumentCount_CreatesNothing_AndSaysSo()
        {
            var previous = Console.Error;
            var error = new StringWriter();
            Console.SetError(error);
            try
            {
                RunMain(Path.Combine(root, "a"), Path.Combine(root, "b"));
            }
            finally
            {
                Console.SetError(previous);
            }

            Assert.Equal("Command has to have exactly one argument!", error.ToString().Trim());
            Assert.False(Directory.Exists(root));
        }

        [Fact]
        public void ExistingFolder_GetsItsAccessListReplaced()
        {
            Directory.CreateDirectory(root);

            // Replacing an existing folder's access list is a Windows ACL call; Mono has no such call
            // and the program reports it as the unhandled exception it gets.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Assert.Throws<PlatformNotSupportedException>(() => RunMain(root));
            }
            else
            {
                RunMain(root);
                Assert.Single(Directory.GetAccessControl(root).GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier)));
            }
        }
    }
}
