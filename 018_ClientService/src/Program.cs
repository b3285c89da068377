/*
 * Chooses how to host the request server. Started interactively, it runs on a background task
 * until a key is pressed; otherwise it is handed to the service control manager.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using Telvonex.Core.Threading;
using ClientService.Private;

namespace ClientService
{
    internal static class Program
    {
        static void Main()
        {
            //There is no console in the service, this will be used to test the Service without installing it
            if (Environment.UserInteractive)
            {
                using (var cts = new CancellationTokenSource())
                {
                    var requestServer = LongRunningTask.Run(() => { RequestServer.RunRequestServer(cts.Token); });

                    Console.WriteLine("Press key to stop service");
                    Console.ReadKey();
                    cts.Cancel();

                    // Waiting lets the loop leave its pipe wait and return before the token source
                    // is disposed.
                    requestServer.Wait();
                }
            }
            else
            {
                var service = new Service();
                ServiceBase.Run(service);
            }
        }
    }
}
