using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZalleBex.Tests
{
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<StandIns> { }

    /// <summary>
    /// Starts both stand-ins from stubs/ and points the service's settings at them before the
    /// service's type is first used. The devices are the shipped sample plus one device whose
    /// location is null.
    /// </summary>
    public class StandIns : IDisposable
    {
        public const string User = "operador", Password = "clave-nube", SqlPassword = "clave-sql";
        public readonly string Work, DevicesFile;
        public string ConnectionString { get; private set; }
        readonly string root, configuration;
        /// <summary>
        /// Chosen once, when the field is initialized, so a restarted cloud reuses the port that
        /// Url_prefix already names.
        /// </summary>
        readonly int cloudPort = FreePort();
        readonly List<Process> processes = new List<Process>();
        readonly List<iZalleBex> services = new List<iZalleBex>();
        Process cloud;

        public StandIns()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            // With a base directory ending in bin/Debug/<framework>, this yields "Debug", the
            // build configuration used to locate the stub DLLs.
            configuration = Path.GetFileName(Path.GetDirectoryName(bin));
            root = bin;
            while (!File.Exists(Path.Combine(root, "ZalleBex.slnx"))) root = Path.GetDirectoryName(root);
            Work = Path.Combine(Path.GetTempPath(), "zallebex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Work);
            // Mono's local event log is kept inside Work, so Entries sees only what this run
            // wrote.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Work, "eventlog"));
            var devices = JArray.Parse(File.ReadAllText(Path.Combine(root, "stubs", "KunakCloud", "devices.json")));
            // Needs at least three devices in the sample; the copy gets a new serial, a null
            // location and only its first element.
            var lost = (JObject)devices[2].DeepClone();
            lost["serial_number"] = "0431359999";
            lost["location"] = null;
            lost["elements"] = new JArray(lost["elements"][0]);
            devices.Add(lost);
            DevicesFile = Path.Combine(Work, "devices.json");
            File.WriteAllText(DevicesFile, devices.ToString());
            StartCloud(User, Password);
            Settings["Url_prefix"] = "http://127.0.0.1:" + cloudPort;
            Settings["User"] = User;
            Settings["Password"] = Password;
        }

        static ApplicationSettingsBase Settings
        {
            // The setter properties and the constructor write through this indexer, which changes
            // the values in memory without saving them.
            get { return (ApplicationSettingsBase)typeof(iZalleBex).Assembly.GetType("ZalleBex.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        public static int Minutos
        {
            set { Settings["minutos"] = value; }
        }

        public static string ConnectionSql
        {
            set { Settings["ConnectionSql"] = value; }
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped at once so the stub
            // can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        Process Stub(string name, int port, string arguments)
        {
            string dll = Path.Combine(root, "stubs", name, "bin", configuration, "net10.0", name + ".dll");
            var process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port + " " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            processes.Add(process);
            // Polls up to 200 times at 100 ms, about 20 seconds, until the port accepts a
            // connection.
            for (int i = 0; i < 200; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return process;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new System.TimeoutException(name + " did not start");
        }

        /// <summary>
        /// (Re)starts the cloud stand-in on the service's port with these credentials.
        /// </summary>
        public void StartCloud(string user, string password)
        {
            if (cloud != null)
            {
                // The old process is killed and awaited so the port is free before the stub
                // restarts with new credentials; it stays in processes, but Dispose skips exited
                // ones.
                cloud.Kill();
                cloud.WaitForExit();
            }
            cloud = Stub("KunakCloud", cloudPort, "\"" + DevicesFile + "\" " + user + " " + password);
        }

        /// <summary>
        /// A new SQL Server stand-in with an empty data folder, which the service's ConnectionSql
        /// then names.
        /// </summary>
        public void NewDatabaseServer()
        {
            int port = FreePort();
            // The data folder is named after the port, for example port 50123 gives Work/sql50123.
            Stub("SqlServer", port, "\"" + Path.Combine(Work, "sql" + port) + "\"");
            UseDatabaseServer(port);
        }

        public void UseDatabaseServer(int port)
        {
            // Rows connects with this same string, so queries reach the server the service was
            // given.
            ConnectionString = "Data Source=127.0.0.1," + port + ";Initial Catalog=Sensors;User ID=zallebex;Password=" + SqlPassword + ";Connect Timeout=5";
            ConnectionSql = ConnectionString;
        }

        /// <summary>
        /// A new service, started as the Service Control Manager starts it; the timers of the
        /// services started before it are stopped.
        /// </summary>
        public iZalleBex Start()
        {
            // Only the newest service keeps its Refresco timer, so older instances stop writing to
            // the database.
            foreach (iZalleBex started in services) started.Refresco.Dispose();
            var service = new iZalleBex();
            services.Add(service);
            // OnStart is protected, so it is reached by reflection with the empty argument array
            // that the Service Control Manager would pass.
            Invoke(service, "OnStart", new object[] { new string[0] });
            return service;
        }

        public static void Invoke(ServiceBase service, string method, object[] arguments)
        {
            typeof(ServiceBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, arguments);
        }

        public List<string> Entries()
        {
            using (var log = new EventLog("ZalleBex"))
                return log.Entries.Cast<EventLogEntry>().Select(e => e.Message).ToList();
        }

        public List<object[]> Rows(string sql)
        {
            var rows = new List<object[]>();
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        // DBNull becomes null so tests can compare columns with null directly.
                        rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
                    }
            }
            return rows;
        }

        public void Dispose()
        {
            foreach (iZalleBex service in services) service.Refresco.Dispose();
            foreach (Process process in processes.Where(p => !p.HasExited))
            {
                process.Kill();
                process.WaitForExit();
            }
            SqlConnection.ClearAllPools();
            Directory.Delete(Work, true);
        }
    }
}
