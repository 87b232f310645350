// ERP database stand-in: a SQL Server look-alike (TDS on 127.0.0.1) over SQLite files, for the project's code and tests.
// Usage: SqlServerStandIn [--reset] [--port N] [--data-dir DIR]; the options override settings.json.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace SqlServerStandIn
{
    public sealed class Settings
    {
        public int Port;
        public string User, Password, DataDir, ScriptsDir;
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string file = FindSettings(AppContext.BaseDirectory);
            if (file == null)
            {
                Console.Error.WriteLine("settings.json not found");
                return 1;
            }
            string dir = Path.GetDirectoryName(file);
            JsonElement json = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            var settings = new Settings
            {
                Port = json.GetProperty("Port").GetInt32(),
                User = json.GetProperty("User").GetString(),
                Password = json.GetProperty("Password").GetString(),
                DataDir = Path.GetFullPath(json.GetProperty("DataDir").GetString(), dir),
                ScriptsDir = Path.GetFullPath(json.GetProperty("ScriptsDir").GetString(), dir),
            };
            bool reset = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--reset") reset = true;
                else if (args[i] == "--port" && i + 1 < args.Length) settings.Port = int.Parse(args[++i]);
                else if (args[i] == "--data-dir" && i + 1 < args.Length) settings.DataDir = Path.GetFullPath(args[++i]);
            }

            IEngine engine = new Engine(settings.DataDir, settings.ScriptsDir, reset);
            // Binds to loopback only, so unlike SQL Server it takes no connections from other
            // machines.
            var listener = new TcpListener(IPAddress.Loopback, settings.Port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + settings.Port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var connection = new TdsConnection(client, engine, settings);
                new Thread(connection.Run) { IsBackground = true }.Start();
            }
        }

        /// <summary>settings.json in the folder or its nearest ancestor (the build output lies below the project folder).</summary>
        static string FindSettings(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string f = Path.Combine(d.FullName, "settings.json");
                if (File.Exists(f)) return f;
            }
            return null;
        }
    }
}
