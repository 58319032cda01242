using System;
using System.Configuration.Install;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalleBex.DbUtils;

namespace ZalleBex.Tests
{
    /// <summary>
    /// Each job of the service, reached through OnStart, the Refresco timer and OnStop against the
    /// stand-ins; the sample devices are 0431350001 (6 elements), 0431350002 (5, Battery without
    /// max and min), 0431350003 (3) and 0431359999 (1, no location).
    /// </summary>
    [Collection("Service")]
    public class ServiceTests
    {
        readonly StandIns standIns;

        public ServiceTests(StandIns standIns)
        {
            this.standIns = standIns;
        }

        [Fact]
        public void Start_logs_the_masked_connection_creates_Sensors_and_starts_the_timer()
        {
            standIns.NewDatabaseServer();
            // Earlier tests' entries stay in the same log, so only entries after this count may
            // satisfy the assertions.
            int before = standIns.Entries().Count;
            iZalleBex service = standIns.Start();

            var entries = standIns.Entries().Skip(before).ToList();
            Assert.Contains(entries, e => e.Contains("Start ZalleBex"));
            Assert.Contains(entries, e => e.StartsWith("Conexión") && e.Contains("Password=***"));
            // The password must appear in no entry at all, not merely be masked in the connection
            // line.
            Assert.DoesNotContain(entries, e => e.Contains(StandIns.SqlPassword));
            Assert.Single(standIns.Rows("SELECT database_id FROM sys.databases WHERE name = 'Sensors'"));
            Assert.True(service.Refresco.Enabled);
        }

        [Fact]
        public void Start_without_a_database_server_logs_it_and_never_starts_the_timer()
        {
            // The test expects the service to find no Sensors database behind this port and
            // therefore to leave the timer off.
            standIns.UseDatabaseServer(StandIns.FreePort());
            int before = standIns.Entries().Count;
            iZalleBex service = standIns.Start();

            Assert.Contains(standIns.Entries().Skip(before), e => e.StartsWith("No existe base de datos Sensors"));
            Assert.False(service.Refresco.Enabled);
        }

        [Fact]
        public void Tables_stand_after_the_start_and_a_second_start_adds_none()
        {
            standIns.NewDatabaseServer();
            standIns.Start();
            // The list is taken between two starts, so the final comparison shows that the second
            // start neither added nor dropped a table.
            var tables = standIns.Rows("SELECT table_name FROM INFORMATION_SCHEMA.TABLES").Select(r => (string)r[0]).OrderBy(t => t).ToList();
            standIns.Start();

            // Both lists are ordered by the same OrderBy, so mixed-case names such as REGISTROS
            // sort identically on either side.
            Assert.Equal(new[] { "cartridges", "communcationsinfo", "elements", "ListAllDevices", "ListAllElements", "location",
                "nextconfiguration", "ReadInformation", "readInformationElement", "REGISTROS", "status" }.OrderBy(t => t), tables);
            Assert.Equal(tables, standIns.Rows("SELECT table_name FROM INFORMATION_SCHEMA.TABLES").Select(r => (string)r[0]).OrderBy(t => t));
        }

        [Fact]
        public void Devices_are_cleared_and_refilled_leaving_out_the_one_without_location()
        {
            standIns.NewDatabaseServer();
            standIns.Start();
            // This device is not in the cloud listing. Its absence after the second start shows
            // the table is cleared, not merged, and 0431359999 is absent because it has no
            // location.
            standIns.Rows("INSERT INTO ListAllDevices (serial_number, tag) VALUES ('viejo', 'viejo')");
            standIns.Start();

            var devices = standIns.Rows("SELECT serial_number, tag, status, locationlatitude, locationlongitude FROM ListAllDevices ORDER BY serial_number");
            Assert.Equal(new[] { "0431350001", "0431350002", "0431350003" }, devices.Select(d => (string)d[0]));
            Assert.Equal(new object[] { "0431350002", "Estacion Puerto", 2, 43.34112, -3.01005 }, devices[1]);
        }

        [Fact]
        public void Wrong_credentials_write_nothing_and_are_logged()
        {
            standIns.NewDatabaseServer();
            // The service keeps its own credentials, so it cannot read the cloud with this pair
            // and every table below must stay empty.
            standIns.StartCloud("otro", "otra");
            try
            {
                int before = standIns.Entries().Count;
                standIns.Start();

                Assert.Contains(standIns.Entries().Skip(before), e => e.StartsWith("Refresh, no obtivimos respuesta"));
                foreach (string table in new[] { "ListAllDevices", "ListAllElements", "elements", "REGISTROS" })
                    Assert.Equal(0, standIns.Rows("SELECT count(*) FROM " + table)[0][0]);
            }
            finally
            {
                standIns.StartCloud(StandIns.User, StandIns.Password);
            }
        }

        [Fact]
        public void Element_settings_are_a_row_per_device_and_tag_updated_or_added_by_a_second_start()
        {
            standIns.NewDatabaseServer();
            standIns.Start();
            string devices = File.ReadAllText(standIns.DevicesFile);
            // The second listing changes a unit and gives 0431350001 a new element.
            var changed = JArray.Parse(devices.Replace("\"hPa\"", "\"mbar\""));
            // The new element copies the first element of 0431350001 (Temp), which is why CO2 GCc
            // shows ºC, 60 and -20 below.
            var added = (JObject)changed[0]["elements"][0].DeepClone();
            added["tag"] = "CO2 GCc";
            ((JArray)changed[0]["elements"]).Add(added);
            File.WriteAllText(standIns.DevicesFile, changed.ToString());
            try
            {
                standIns.Start();
            }
            finally
            {
                File.WriteAllText(standIns.DevicesFile, devices);
            }

            var rows = standIns.Rows("SELECT serial_number, tag, unit, [max], [min], x1, sampling_period FROM ListAllElements");
            // The first start gave 15 rows (6+5+3+1), and one element is added. The distinct
            // serial/tag pairs show that Pressure was updated in place rather than added twice.
            Assert.Equal(16, rows.Count);
            Assert.Equal(16, rows.Select(r => r[0] + "/" + r[1]).Distinct().Count());
            Assert.Equal(new object[] { "0431350001", "Pressure", "mbar", 1100.0, 900.0, 1, 60 }, rows.Single(r => (string)r[1] == "Pressure"));
            Assert.Equal(new object[] { "0431350001", "CO2 GCc", "ºC", 60.0, -20.0, 1, 60 }, rows.Single(r => (string)r[1] == "CO2 GCc"));
            // 0431350002's Battery has no max or min in the devices file, so both come back null.
            Assert.Equal(new object[] { "0431350002", "Battery", "V", null, null, 1, 60 }, rows.Single(r => (string)r[0] == "0431350002" && (string)r[1] == "Battery"));
        }

        [Fact]
        public void Elements_are_a_row_per_device_and_element_of_the_last_listing()
        {
            standIns.NewDatabaseServer();
            standIns.Start();

            var rows = standIns.Rows("SELECT serial_number, elements FROM elements ORDER BY ID");
            // 6+5+3+1 = 15. Unlike ListAllDevices, this table keeps 0431359999 even though it has
            // no location.
            Assert.Equal(15, rows.Count);
            Assert.Equal(new[] { "Temp", "Humidity ext", "PM2.5", "PM10", "Pressure", "NO2 GCc" }, rows.Where(r => (string)r[0] == "0431350001").Select(r => (string)r[1]));
            Assert.Equal(new object[] { "0431359999", "Temp" }, rows.Last());
        }

        [Fact]
        public void Readings_are_a_row_per_device_with_more_than_four_elements()
        {
            standIns.NewDatabaseServer();
            standIns.Start();

            var rows = standIns.Rows("SELECT Serial_number, Sensor, Temp, Humidity_ext, PM2_5, PM10, Pressure, NO2_GCc, Saved FROM REGISTROS ORDER BY ID");
            // Only 0431350001 (6 elements) and 0431350002 (5) have more than four, so 0431350003
            // and 0431359999 get no reading.
            Assert.Equal(new[] { "0431350001", "0431350002" }, rows.Select(r => (string)r[0]));
            Assert.Equal(new object[] { "0431350001", 1, 18.46, 64.2, 11.33, 19.87, 1013.25, 27.01 }, rows[0].Take(8));
            Assert.True(DateTime.Now - DateTime.Parse((string)rows[0][8]) < TimeSpan.FromMinutes(5));
            Assert.Equal(new object[] { 2, 16.2, 4.01, 8.75, 55.56, 3.91 },
                standIns.Rows("SELECT Sensor, Temp_ext, PM1, PM4, O3_GCc, Battery FROM REGISTROS WHERE Serial_number = '0431350002'")[0]);
        }

        [Fact]
        public void Refresco_takes_a_reading_after_minutos_ticks_and_starts_again_in_Sensors()
        {
            standIns.NewDatabaseServer();
            standIns.Start();
            standIns.Rows("CREATE DATABASE [Surveillance]");
            // A configured catalog Surveillance, which tablas turns into Sensors for the readings.
            StandIns.ConnectionSql = standIns.ConnectionString.Replace("Catalog=Sensors", "Catalog=Surveillance");
            StandIns.Minutos = 2;
            iZalleBex service = standIns.Start();
            try
            {
                // Each of the two starts stored one reading for each of the two qualifying
                // devices, so there are four rows.
                Assert.Equal(4, standIns.Rows("SELECT count(*) FROM REGISTROS")[0][0]);
                service.Refresco.Interval = 300;
                // Two more readings each: the first after two ticks, the second once the timer
                // has started again.
                for (int i = 0; i < 150 && (int)standIns.Rows("SELECT count(*) FROM REGISTROS")[0][0] < 8; i++)
                    Thread.Sleep(200);

                Assert.True((int)standIns.Rows("SELECT count(*) FROM REGISTROS")[0][0] >= 8);
            }
            finally
            {
                StandIns.Minutos = 15;
                service.Refresco.Dispose();
                // Lets a reading under way end before another test points the service elsewhere.
                Thread.Sleep(1000);
            }
        }

        [Fact]
        public void Profiles_are_inserted_renamed_and_given_a_template_and_a_failed_insert_throws()
        {
            standIns.NewDatabaseServer();
            Assembly service = typeof(iZalleBex).Assembly;
            using (var master = new SqlConnection(standIns.ConnectionString.Replace("Catalog=Sensors", "Catalog=master")))
            {
                master.Open();
                // The login's database must exist before a connection with Catalog=Sensors can
                // open, so Sensors is created over a master connection.
                new SqlCommand("CREATE DATABASE [Sensors]", master).ExecuteNonQuery();
            }
            standIns.Rows((string)service.GetType("ZalleBex.DbUtils.defintionsDatabase").GetField("CreateTable").GetValue(null));
            // Methods called through Invoke come back wrapped, so a database failure surfaces as
            // TargetInvocationException with the SqlException inside.
            Func<string, object[], object> call = (method, arguments) => service.GetType("ZalleBex.DbUtils.UtilsSql").GetMethod(method).Invoke(null, arguments);
            using (var connection = new SqlConnection(standIns.ConnectionString))
            {
                connection.Open();
                call("insert", new object[] { new PresenceProfiles { ProfileId = 7, ProfileDescription = "Oficina" }, connection });
                call("insert", new object[] { new PresenceProfiles { ProfileId = 8, ProfileDescription = "Taller" }, connection });
                call("updateProfile", new object[] { new PresenceProfiles { ProfileId = 7, ProfileDescription = "Oficina central" }, connection });
                call("updateTemplate", new object[] { 3L, "Turno de tarde", new PresenceProfiles { ProfileId = 8 }, connection });

                // Null columns join as empty text, so "1|7|Oficina central||" shows the renamed
                // profile with no template.
                Assert.Equal(new[] { "1|7|Oficina central||", "2|8|Taller|3|Turno de tarde" },
                    standIns.Rows("SELECT ID, PROFILEID, PROFILEDESCRIPTION, TEMPLATEID, TEMPLATEDESCRIPTION FROM CLOUDTIMEAEOS ORDER BY ID").Select(r => string.Join("|", r)));
                // With this column gone, the next insert fails in the database and the exception
                // reaches the caller.
                standIns.Rows("ALTER TABLE CLOUDTIMEAEOS DROP COLUMN TEMPLATEDESCRIPTION");
                var failure = Assert.Throws<TargetInvocationException>(() => call("insert", new object[] { new PresenceProfiles { ProfileId = 9 }, connection }));
                Assert.IsType<SqlException>(failure.InnerException);
            }
        }

        [Fact]
        public void Stop_is_logged()
        {
            var service = new iZalleBex();
            int before = standIns.Entries().Count;
            StandIns.Invoke(service, "OnStop", new object[0]);

            Assert.Contains(standIns.Entries().Skip(before), e => e.StartsWith(" Stop ZalleBex"));
        }

        [Fact]
        public void Installer_installs_the_service_by_its_own_name_as_LocalSystem()
        {
            Installer installer = new ProjectInstaller();

            // InstallUtil only runs installer classes marked RunInstaller(true).
            Assert.True(((System.ComponentModel.RunInstallerAttribute)Attribute.GetCustomAttribute(typeof(ProjectInstaller), typeof(System.ComponentModel.RunInstallerAttribute))).RunInstaller);
            Assert.Equal(new iZalleBex().ServiceName, installer.Installers.OfType<ServiceInstaller>().Single().ServiceName);
            // The service and its installer must carry the same name, and that name is fixed here.
            Assert.Equal("TORDABEX_Kunak", installer.Installers.OfType<ServiceInstaller>().Single().ServiceName);
            Assert.Equal(ServiceAccount.LocalSystem, installer.Installers.OfType<ServiceProcessInstaller>().Single().Account);
        }
    }
}
