// Starts the SQL Server stand-in on its own, on 127.0.0.1 at the port that the first argument or the
// setting SQLSERVER_PORT (environment) gives, else 1433; it runs until it is stopped.
using System;
using System.Threading;

namespace SqlServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
            using (var server = new TdsServer(port))
            {
                Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + server.Port + " with the schema and the sample data; Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
