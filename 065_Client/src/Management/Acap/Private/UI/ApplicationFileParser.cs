/*
 * Reads an application package file as a tar archive, either plain or gzip-compressed, finds its
 * package.conf entry, and turns the parsed name and id into an ApplicationFileInfo.
 * GetApplicationFileInfo tries the plain tar first and falls back to gzip when that attempt throws
 * ApplicationFileParseException. File, tar, gzip and range errors are all converted to that
 * exception, so the fallback catches them. The IAcapFileParser form wraps the same result into
 * AcapApplicationInfo and converts a failure to AcapFileParseException.
 */
using System;
using System.Text;
using Telvonex.Core.Contracts;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace Client.Management.Acap.Private.UI
{
    internal class ApplicationFileParser : IApplicationFileParser, IAcapFileParser
    {
        private const string PackageConfFileName = "package.conf";

        private readonly IFileReader fileReader;
        private readonly IPackageConfFileParser packageConfFileParser;

        public ApplicationFileParser(IFileReader fileReader, IPackageConfFileParser packageConfFileParser)
        {
            this.fileReader = fileReader;
            this.packageConfFileParser = packageConfFileParser;
        }

        public ApplicationFileInfo GetApplicationFileInfo(string filePath)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath);

            // first try non-gzipped file, then try gzipped
            try
            {
                return GetApplicationInfoInternal(filePath, false);
            }
            catch (ApplicationFileParseException)
            {
                // Also reached when the plain attempt failed for reasons unrelated to compression,
                // such as a missing package.conf or an unreadable file. Any failure here
                // propagates to the caller.
                return GetApplicationInfoInternal(filePath, true);
            }
        }

        AcapApplicationInfo IAcapFileParser.GetApplicationFileInfo(string filePath)
        {
            try
            {
                ApplicationFileInfo info = GetApplicationFileInfo(filePath);
                // The second constructor argument is passed as null.
                return new AcapApplicationInfo(info.Name, null, info.ApplicationId);
            }
            catch (ApplicationFileParseException e)
            {
                // Keeps the underlying cause when there is one. Otherwise the parse exception
                // itself becomes the inner exception.
                throw new AcapFileParseException(e.Message, e.InnerException ?? e);
            }
        }

        internal ApplicationFileInfo GetApplicationInfoInternal(string path, bool tryGzip)
        {
            // The streams start as null, so the finally block closes only what was opened before a
            // failure, outermost wrapper first.
            System.IO.Stream fileStream = null;
            GZipInputStream gzipStream = null;
            TarInputStream tarInputStream = null;
            try
            {
                fileStream = ReadFile(path);

                if (tryGzip)
                {
                    gzipStream = new GZipInputStream(fileStream);
                    tarInputStream = new TarInputStream(gzipStream);
                }
                else
                {
                    tarInputStream = new TarInputStream(fileStream);
                }

                ApplicationFileInfo info = ProcessInputStream(tarInputStream);
                // A null result means no package.conf entry was found. Control falls through the
                // finally block to the Name not found exception.
                if (info != null)
                {
                    return info;
                }
            }
            catch (TarException e)
            {
                throw new ApplicationFileParseException(e.Message, e);
            }
            catch (GZipException e)
            {
                throw new ApplicationFileParseException(e.Message, e);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new ApplicationFileParseException(e.Message, e);
            }
            finally
            {
                if (tarInputStream != null)
                {
                    tarInputStream.Close();
                }
                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            
            throw new ApplicationFileParseException("Name not found");
        }

        private ApplicationFileInfo ProcessInputStream(TarInputStream tarInputStream)
        {
            for (TarEntry entry = tarInputStream.GetNextEntry(); entry != null; entry = tarInputStream.GetNextEntry())
            {
                // This is an exact, case-sensitive match on the entry name, so a package.conf
                // inside a subfolder is not found.
                if (entry.Name == PackageConfFileName)
                {
                    // copy out the file content
                    var streamContent = new byte[entry.Size];
                    // Reads the entry content with one Read call into a buffer sized from the tar
                    // header, cast to int.
                    tarInputStream.Read(streamContent, 0, (int)entry.Size);
                    return ExtractAppInfo(streamContent);
                }
            }
            return null;
        }

        private ApplicationFileInfo ExtractAppInfo(byte[] file)
        {
            string str;
            try
            {
                str = Encoding.ASCII.GetString(file);
            }
            catch (DecoderFallbackException e)
            {
                throw new ApplicationFileParseException(e.Message, e);
            }
            
            // parse the document
            PackageConfFileInfo info = packageConfFileParser.Parse(str);

            string appName = info.AppName;
            string appId = info.ApplicationId;

            // Package files carry no download URI, and the bundled file name takes its
            // empty-string default.
            return new ApplicationFileInfo(appName, appId, null);
        }

        private System.IO.FileStream ReadFile(string filePath)
        {
            try
            {
                // I/O and access errors become ApplicationFileParseException, which also triggers
                // the gzip retry in GetApplicationFileInfo.
                return fileReader.ReadFile(filePath);
            }
            catch (System.IO.IOException e)
            {
                throw new ApplicationFileParseException(e.Message, e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new ApplicationFileParseException(e.Message, e);
            }
        }
    }
}
