// A small working replacement of the card provider's API, for running and testing the plug-in here:
// starts the server on the loopback URL given as its argument and serves until it is stopped.
using System;
using System.Threading;

namespace OnbeEastServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ProviderServer server = new ProviderServer(args.Length > 0 ? args[0] : "http://127.0.0.1:5380/");
            server.Start();
            Console.WriteLine("Card provider replacement listening on " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
