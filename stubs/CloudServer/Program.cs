/*
 * Starts the stand-in cloud sync server (see CloudSyncServer) on this machine:
 *   CloudServer.exe [--address http://localhost:8733/CloudSyncService] [--account email:password]...
 *                   [--token-minutes 60] [--max-backups 10]
 * It serves until Ctrl+C. The client finds it at the address of the CloudSyncServiceAddress
 * application setting, whose default is the default address here.
 */
using System;
using System.Threading;
using Telerik.JustCode.CloudSync;

namespace CloudServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = CloudServiceChannelFactory.DefaultWebServiceAddress;
            double tokenMinutes = 60;
            int maximumBackups = 10;
            var accounts = new System.Collections.Generic.List<string[]>();

            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--address": address = args[i + 1]; break;
                    case "--account": accounts.Add(args[i + 1].Split(new[] { ':' }, 2)); break;
                    case "--token-minutes": tokenMinutes = double.Parse(args[i + 1]); break;
                    case "--max-backups": maximumBackups = int.Parse(args[i + 1]); break;
                    default:
                        Console.Error.WriteLine("Unknown option " + args[i]);
                        return 1;
                }
            }

            var server = new CloudSyncServer(TimeSpan.FromMinutes(tokenMinutes), maximumBackups);
            foreach (var account in accounts)
            {
                server.AddAccount(account[0], account.Length > 1 ? account[1] : string.Empty);
            }

            var host = server.Open(address);
            Console.WriteLine("Cloud sync stand-in server at {0} ({1} account(s)); Ctrl+C stops it.", address, accounts.Count);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            host.Close();
            return 0;
        }
    }
}
