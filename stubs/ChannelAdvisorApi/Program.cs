// Starts the ChannelAdvisor API stand-in from the command line; it runs until it is stopped.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ChannelAdvisorApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 6)
            {
                Console.Error.WriteLine("usage: ChannelAdvisorApi.exe <port> <orders.json> <applicationId> <sharedSecret> <refreshToken> <pageSize>");
                return 2;
            }
            ApiServer server = new ApiServer(int.Parse(args[0]), JArray.Parse(File.ReadAllText(args[1])), args[2], args[3], args[4], int.Parse(args[5]));
            server.Start();
            Console.WriteLine("ChannelAdvisor API stand-in listening on http://127.0.0.1:{0}/", args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
