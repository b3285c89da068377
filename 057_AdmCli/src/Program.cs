/*
 * Chooses private key extraction or CSR signing from the first argument and prints the PEM result.
 * If an exception occurs, its text is printed to standard output instead and the process still
 * ends normally. With no arguments, args[0] throws outside any try.
 */
using AdmCli;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

class Program
{
    private static void Main(string[] args)
    {
        switch (args[0])
        {
            case CliSwitches.GetPrivateKey:
                try
                {
                    Dictionary<PrivateKeyArguments, string> arguments = args.GetPrivateKeyArguments();
                    Console.WriteLine(ExtractPrivateKey.GetPrivateKeyInPemFromCert(arguments[PrivateKeyArguments.PrivateKey],
                                                                                   arguments[PrivateKeyArguments.PrivateKeyPassword]));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                break;
            case CliSwitches.SignCsr:
                try
                {
                    // SAN switches are read before the positional CSR values. An absent switch
                    // leaves its out value null, which becomes "" below.
                    var arguments = args.GetSanArguments();
                    arguments.TryGetValue(SubjectAlternateNameArguments.UserPrincipal, out string? userPrincipal);
                    arguments.TryGetValue(SubjectAlternateNameArguments.IpAddress, out string? ipAddress);
                    arguments.TryGetValue(SubjectAlternateNameArguments.Uri, out string? uri);
                    arguments.TryGetValue(SubjectAlternateNameArguments.Dns, out string? dns);
                    arguments.TryGetValue(SubjectAlternateNameArguments.Email, out string? email);
                    // A missing or non-absolute URI leaves uriParsed null, so no URI entry is
                    // added.
                    Uri.TryCreate(uri, UriKind.Absolute, out Uri? uriParsed);
                    var san = new SubjectAlternateName(userPrincipal ?? "", ipAddress ?? "", uriParsed, dns ?? "", email ?? "");
                    // If fewer than six entries are given, this throws only after the SAN values
                    // have been gathered.
                    var csrArguments = args.GetCsrArguments();
                    string result = SignCsr.GetSignedCsrInPem(type: csrArguments[CsrArguments.Type], 
                        csrArguments[CsrArguments.CsrEncoded], 
                        csrArguments[CsrArguments.CaEncoded],
                        csrArguments[CsrArguments.CaPassword],
                        csrArguments[CsrArguments.ValidTo],
                        subjectAlternateName: san);
                    Console.WriteLine(result);
                }
                catch (Exception ex)
                {
                    // Errors are written to standard output, not standard error, so callers must
                    // tell a PEM result apart from exception text.
                    Console.WriteLine(ex);
                }
                break;
            default:
                // Any other first argument only prints this message; no command runs.
                Console.WriteLine("Unknown switch " + args[0]);
                break;
        }
    }
}
