/*
 * Turns the raw command-line array into dictionaries keyed by enums. The command readers take
 * fixed positions after the command switch at index 0 and check only a minimum length. The SAN
 * reader looks for optional switch/value pairs anywhere after index 0. Program calls the SAN
 * reader and then the CSR reader on the same array.
 */
namespace AdmCli
{
    public static class ArgumentReader
    {
        public static Dictionary<PrivateKeyArguments, string> GetPrivateKeyArguments(this string[] array)
        {
            // Index 0 holds the command switch, so two values need at least three entries; any
            // extra entries are ignored.
            if (array.Length < 3)
                throw new ArgumentException("Too few arguments");
            return new Dictionary<PrivateKeyArguments, string>()
            {
                { PrivateKeyArguments.PrivateKey, array[1] },
                { PrivateKeyArguments.PrivateKeyPassword, array[2] }
            };
        }

        public static Dictionary<CsrArguments, string> GetCsrArguments(this string[] array)
        {
            // Positions 1 to 5 are read in fixed order, so SAN switches must come after them or
            // they would be taken as CSR values.
            if (array.Length < 6)
                throw new ArgumentException("Incorrect number of arguments");
            return new Dictionary<CsrArguments, string>()
            {
                { CsrArguments.Type, array[1] },
                { CsrArguments.CsrEncoded, array[2] },
                { CsrArguments.CaEncoded, array[3] },
                { CsrArguments.CaPassword, array[4] },
                { CsrArguments.ValidTo, array[5] }
            };
        }

        public static Dictionary<SubjectAlternateNameArguments, string> GetSanArguments(this string[] array)
        {
            var arguments = new Dictionary<SubjectAlternateNameArguments, string>();
            // IndexOf finds only the first match, or -1; the > 0 test also skips index 0. A switch
            // given as the last element makes array[index + 1] throw IndexOutOfRangeException.
            int index = Array.IndexOf(array, CliSwitches.UserPrincipalSanSwitch);
            if (index > 0)
            {
                arguments.Add(SubjectAlternateNameArguments.UserPrincipal, array[index + 1]);
            }
            index = Array.IndexOf(array, CliSwitches.IpAddressSanSwitch);
            if (index > 0)
            {
                arguments.Add(SubjectAlternateNameArguments.IpAddress, array[index + 1]);
            }
            index = Array.IndexOf(array, CliSwitches.UriSanSwitch);
            if (index > 0)
            {
                arguments.Add(SubjectAlternateNameArguments.Uri, array[index + 1]);
            }
            index = Array.IndexOf(array, CliSwitches.DnsSanSwitch);
            if (index > 0)
            {
                arguments.Add(SubjectAlternateNameArguments.Dns, array[index + 1]);
            }
            index = Array.IndexOf(array, CliSwitches.EmailSanSwitch);
            if (index > 0)
            {
                arguments.Add(SubjectAlternateNameArguments.Email, array[index + 1]);
            }
            return arguments;
        }
    }

    public enum PrivateKeyArguments
    {
        PrivateKey,
        PrivateKeyPassword
    }

    public enum CsrArguments
    {
        Type,
        CsrEncoded,
        CaEncoded,
        CaPassword,
        ValidTo,
    }

    public enum SubjectAlternateNameArguments
    {
        UserPrincipal,
        IpAddress,
        Uri,
        Dns,
        Email
    }
}
