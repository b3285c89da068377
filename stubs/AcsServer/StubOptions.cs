// Stands in for the ACS server's settings (ports, certificates, API key, database superuser).
namespace AcsServer;

public class StubOptions
{
    public int BasePort { get; set; } = 55000;

    public string Certs { get; set; } = "certs";

    public string ApiKey { get; set; } = "stub-api-key";

    public string Pg { get; set; } = "Host=127.0.0.1;Port=5432;Username=postgres";

    public string ServerId { get; set; } = "acs-stub-server";

    public static StubOptions Parse(string[] args)
    {
        var options = new StubOptions();
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--base-port": options.BasePort = int.Parse(args[i + 1]); break;
                case "--certs": options.Certs = args[i + 1]; break;
                case "--api-key": options.ApiKey = args[i + 1]; break;
                case "--pg": options.Pg = args[i + 1]; break;
                case "--server-id": options.ServerId = args[i + 1]; break;
            }
        }

        return options;
    }
}
