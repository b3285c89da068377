/*
 * Reads the AcsApiVersionAttribute from the assembly that contains this code and turns its string
 * into a System.Version. If the string does not parse, it throws through Asserter.FailException,
 * so no bad version is ever returned.
 */
using ExternalApi.AcsApi.Common.Versions.Dtos;

namespace ExternalApi.AcsApi.Common.Versions
{
    using System;
    using System.Reflection;

    using Telvonex.Core.Contracts;

    public class AcsApiVersionService : IAcsApiVersionService
    {
        public Version GetVersion()
        {
            var attribute = 
                (AcsApiVersionAttribute)Attribute.GetCustomAttribute(
                    Assembly.GetExecutingAssembly(), 
                    typeof(AcsApiVersionAttribute));

            string acsApiVersion = attribute.Version;
        
            if (Version.TryParse(acsApiVersion, out Version version))
            {
                return version;
            }
        
            throw Asserter.FailException("Invalid version specified in this assembly: {0}", acsApiVersion);
        }
    }
}
