// The program's start: the SQL Server stand-in on 127.0.0.1 at the port of the setting SQLSERVER_PORT
// (environment, 1433 by default; one already listening there is used instead), then the app on the phone
// stand-in, the screen on the console and a user's commands on standard input.
using System;
using System.Data.SqlClient;
using System.Net.Sockets;
using MasterDetails.Classes;
using SqlServer;

namespace Phone
{
    static class Program
    {
        static int Main()
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
            var connection = new SqlConnectionStringBuilder(DbSetting.ConnectionString) { DataSource = "127.0.0.1," + port };
            DbSetting.ConnectionString = connection.ConnectionString;
            TdsServer server = null;
            try
            {
                server = new TdsServer(port);
            }
            catch (SocketException)
            {
                Console.WriteLine("Port " + port + " is taken: the app uses the SQL Server there.");
            }
            using (server)
            using (var phone = new Phone(Console.Out))
            {
                Console.WriteLine(Phone.Help);
                Console.Write(phone.Screen());
                string line;
                while (phone.Crash == null && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (Console.IsInputRedirected)
                        Console.WriteLine("> " + line);
                    phone.Do(line);
                    if (phone.Crash == null)
                        Console.Write(phone.Screen());
                }
                if (phone.Crash != null)
                    Console.WriteLine("The app crashed: " + phone.Crash);
                return phone.Crash == null ? 0 : 1;
            }
        }
    }
}
