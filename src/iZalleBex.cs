/*
 * Windows service that copies data from the sensor platform into the Sensors database on SQL
 * Server. On start it checks the database, creates missing tables, and rebuilds the device and
 * element catalogs. It then writes one reading row per device and starts a 60-second timer that
 * repeats the reading step every `minutos` ticks. Credentials, URLs and the connection string are
 * static fields read from Settings; tablas rewrites the connection string, and later steps use the
 * rewritten value. Each SQL statement is assembled as text with SqlText quoting and run through
 * UtilsSql, one statement at a time. Failures are written to the ZalleBex event log, mostly per
 * item, so one bad device or row does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Timers;
using Newtonsoft.Json;
using ZalleBex.DbUtils;
using System.Data.SqlClient;
using ZalleBex.Properties;
using System.Text.RegularExpressions;

namespace ZalleBex
{
    public partial class iZalleBex : ServiceBase
    {
        /// <summary>
        /// Static initializers read these settings once, when the type is first used.
        /// </summary>
        private static string user_id = Settings.Default.User;
        private static string password = Settings.Default.Password;
        private static int number = 1000;
        private static string url_prefix = Settings.Default.Url_prefix;
        private static string url = Settings.Default.Url;
        private static string ConnectionString = Settings.Default.ConnectionSql;
        private static string device_id;
        private static string element_id;
        private static string start_ts;
        private static string end_ts;
        /// <summary>
        /// Number of timer ticks between readings. Each tick is 60 s, so a value of 5 gives one
        /// Refresh about every five minutes.
        /// </summary>
        private int minutos;
        /// <summary>
        /// Ticks counted since the last Refresh. It is reset to 0 after each Refresh.
        /// </summary>
        private int contador;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not on the service's control
        /// thread.
        /// </summary>
        public System.Timers.Timer Refresco = new System.Timers.Timer();
        /// <summary>
        /// Creates the ZalleBex event source and log if they are missing; otherwise it sets the
        /// component to that source and log. The start entry is then written through the designer
        /// component.
        /// </summary>
        public iZalleBex()
        {
            InitializeComponent();
            if (!EventLog.SourceExists("ZalleBex"))
            {
                EventLog.CreateEventSource("ZalleBex", "ZalleBex");
            }
            else
            {
                eventLogZalleBex.Source = "ZalleBex";
                eventLogZalleBex.Log = "ZalleBex";
            }
            eventLogZalleBex.WriteEntry(" Start ZalleBex " + DateTime.Now.ToString(), EventLogEntryType.Information, 1);
        }
        /// <summary>
        /// start runs synchronously, so the first catalog load and the first Refresh both finish
        /// before OnStart returns.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            start();
        }
        protected override void OnStop()
        {
            eventLogZalleBex.WriteEntry(" Stop ZalleBex  " + DateTime.Now.ToString() + ".. ", EventLogEntryType.Information, 1);
        }

        /// <summary>
        /// Turns a value into text for a single-quoted T-SQL literal by doubling each apostrophe.
        /// For example, O'Brien becomes O''Brien, which SQL Server reads back as O'Brien. A null
        /// value stays null, and concatenation or String.Format then write it as an empty literal
        /// ''.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Hides the connection-string password before it is logged. The match is case-insensitive
        /// and runs up to the next ';', and the key keeps its original spelling. For example,
        /// "Server=s;Password=abc;" becomes "Server=s;Password=***;", and "pwd = x" becomes
        /// "pwd=***".
        /// </summary>
        private static string MaskPassword(string connectionString)
        {
            return Regex.Replace(connectionString, @"(?i)(password|pwd)\s*=[^;]*", "$1=***");
        }

        /// <summary>
        /// The order matters. tablas must rewrite ConnectionString to the Sensors catalog before
        /// sensores and Refresh open connections with it. The timer is started only after the
        /// catalog load and the first reading.
        /// </summary>
        private void start()
        {
            Refresco.Interval = 60000; // 60 seconds default interval
            Refresco.Elapsed += Refresco_Tick;
            minutos = Settings.Default.minutos;
            // Reloads the setting, replacing the value from the static initializer, so tablas
            // always starts its rewrite from the configured string.
            ConnectionString = Settings.Default.ConnectionSql;
            eventLogZalleBex.WriteEntry("Conexión   " + DateTime.Now.ToString() + ".. " + MaskPassword(ConnectionString), EventLogEntryType.Information, 1);

            // When UtilsSql.CreateDatabase reports false, the service logs it and returns before
            // the timer is started. The process keeps running but does no further work.
            if (!UtilsSql.CreateDatabase(ConnectionString, "Sensors"))
            {
                eventLogZalleBex.WriteEntry("No existe base de datos Sensors  " + DateTime.Now.ToString() + "..", EventLogEntryType.Information, 1);
                return;
            }
            else
            {
                tablas();
                sensores();
                Refresh();
            }

            // Later timer work keeps the Sensors catalog that tablas chose.
            Refresco.Enabled = true;
            Refresco.Start();
        }
        /// <summary>
        /// Counts 60-second ticks and runs Refresh on every `minutos`-th tick. With minutos = 3,
        /// the first two ticks only count, and the third runs Refresh and resets the counter. A
        /// minutos value of 0 or less triggers Refresh on every tick.
        /// </summary>
        private void Refresco_Tick(object sender, ElapsedEventArgs e)
        {
            contador++;
            try
            {
                if (contador >= minutos)
                {
                    // The timer is stopped while Refresh runs, so slow HTTP and SQL work cannot
                    // cause overlapping Elapsed calls.
                    Refresco.Enabled = false;
                    Refresco.Stop();
                    Refresh();
                    contador = 0;
                }
                // The timer is disabled only after a Refresh, so this branch restarts it then. On
                // ordinary counting ticks it is skipped.
                if (!Refresco.Enabled)
                {
                    contador = 0;
                    Refresco.Enabled = true;
                    Refresco.Start();
                }
            }
            catch (Exception ex)
            {
                eventLogZalleBex.WriteEntry(string.Format(" No ha sido posible  ZalleBex  {0}.. {1}", DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 1);
            }
        }


        /// <summary>
        /// Makes sure every table listed in UtilsSql.tablasACrear exists in Sensors. A failed check
        /// or create is logged, and the loop moves on to the next table.
        /// </summary>
        private void tablas()
        {
            // The match is exact text. Only a connection string containing "Catalog=Surveillance"
            // with no spaces is redirected; any other string is left unchanged.
            ConnectionString = ConnectionString.Replace("Catalog=Surveillance", "Catalog = Sensors");
            SqlConnection conn = new SqlConnection(ConnectionString);
            foreach (string Item in UtilsSql.tablasACrear)
            {
                try
                {
                    bool Existe = UtilsSql.IsTableExisting(Item, "", "Sensors", ConnectionString);
                    if (!Existe)
                        UtilsSql.createtable(conn, Item);
                }
                catch (Exception ex)
                {
                    eventLogZalleBex.WriteEntry(string.Format(" No ha sido posible  Access Prevengo  {0}.. {1}", DateTime.Now.ToString(), ex), EventLogEntryType.Error, 2);

                }
            }

        }
        /// <summary>
        /// Rebuilds the elements table as one row per device–element pair. IDs run from 1 in device
        /// order. For example, device A with elements t,h and device B with p give rows (1,A,t),
        /// (2,A,h) and (3,B,p).
        /// </summary>
        private void elements(List<listalldevices> respuesta)
        {
            try
            {
                List<dispositivos> dispositivos = new List<dispositivos>();

                foreach (listalldevices dispositivo in respuesta)
                {
                    try
                    {
                        List<string> elementos = Kunakcomm.ListAllElements(url_prefix, dispositivo.serial_number, user_id, password);

                        if (elementos != null)
                        {
                            string el = string.Empty;
                            foreach (string elemento in elementos)
                            {
                                el += elemento + ",";
                            }
                            dispositivos.Add(new dispositivos
                            {
                                device_id = dispositivo.serial_number,
                                elements = el.Substring(0, el.Length - 1)

                            });

                        }
                    }
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format(" Elements  ZalleBex  {0}.. {1}", DateTime.Now.ToString(), ex), EventLogEntryType.Error, 13);
                    }
                }
                int ID = 0;
                string clave = "Insert INTO elements (ID, serial_number, elements) VALUES (";
                string values = string.Empty;
                List<Queries> queries = new List<Queries>();
                foreach (var disp in dispositivos)
                {
                    try
                    {
                        // Splitting on commas gives back the original names. A name that itself
                        // contains a comma would become two rows.
                        string[] lista = disp.elements.Split(',');
                        foreach (var item in lista)
                        {
                            ID += 1;
                            values += string.Format("'{0}' , '{1}' , '{2}' )", ID, SqlText(disp.device_id), SqlText(item));
                             queries.Add(new Queries
                            {
                                fields = clave,
                                values = values
                            });
                            clave = "Insert INTO elements (ID, serial_number, elements) VALUES (";
                            values = string.Empty;
                        }
                    }
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format(" Elements 2  ZalleBex  {0}.. {1}", DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 4);
                    }
                }
                SqlConnection Conn = new SqlConnection(ConnectionString);
               // The whole table is cleared before the inserts. If every device failed, the table
               // stays empty until the next run.
               UtilsSql.deletedatostabla(Conn,"DELETE FROM elements");
                foreach (Queries item in queries)
                {
                    try
                    {
                        // One connection is shared by all inserts. It is opened on first use and
                        // reopened if a failure closed it.
                        if (Conn.State == ConnectionState.Closed)
                                Conn.Open();
                        string query = item.fields + item.values;
                        eventLogZalleBex.WriteEntry(" Elements 3 ZalleBex  " + DateTime.Now.ToString() + ".. " + query, EventLogEntryType.Information, 5);
                        UtilsSql.insertSensors(query, Conn, eventLogZalleBex);
                    }
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format(" Elements 3 ZalleBex  {0}.. {1}", DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 5);
                    }
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                eventLogZalleBex.WriteEntry(string.Format(" Elements 4 ZalleBex  {0}.. {1}", DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 6);

            }

        }
        /// <summary>
        /// Upserts element metadata into ListAllElements. For each element it prepares an UPDATE
        /// keyed on tag plus serial_number and a matching INSERT. The INSERT runs only when the
        /// UPDATE reports 0 or -1 affected rows.
        /// </summary>
        private void elementsdetails(List<listalldevices> respuesta)
        {
            try
            {
                string clave1 = "UPDATE ListAllElements Set ";
                string clave = "Insert INTO ListAllElements (ID,serial_number,tag,unit,x0,x1,x2,[max],[min],persistence,sampling_period,start_time,end_time) VALUES (";
                string values = string.Empty;
                string values1 = string.Empty;
                List<Queries> queries = new List<Queries>();
                List<Queries> queriesb = new List<Queries>();
                // ID goes on after the highest ID stored (0 for an empty table), so a row inserted
                // on a later start does not take the ID of an existing one.
                int ID = 0;
                using (SqlConnection cn = new SqlConnection(ConnectionString))
                {
                    cn.Open();
                    ID = Convert.ToInt32(new SqlCommand("SELECT COALESCE(MAX(ID) + 1, 0) FROM ListAllElements", cn).ExecuteScalar());
                }

                foreach (listalldevices device in respuesta)
                {
                    try
                    {
                        List<listAllElementsDetails> response = Kunakcomm.ListAllElementsDetails(url_prefix, device.serial_number, user_id, password);
                      eventLogZalleBex.WriteEntry(string.Format("elementsdetails {0} connection {1} ZalleBex  {2}.", response?.Count, MaskPassword(ConnectionString), DateTime.Now.ToString()), EventLogEntryType.Information, 7);
                        if (response != null)
                        {
                            foreach (listAllElementsDetails t in response)
                            {
                                clave = "Insert INTO ListAllElements (ID,serial_number,tag,unit,x0,x1,x2,[max],[min],persistence,sampling_period,start_time,end_time) VALUES (";
                                // An ID is taken for every prepared INSERT, even one that is later
                                // skipped because its UPDATE matched. For example, with IDs
                                // starting at 10 and three elements where the first two already
                                // exist, the new row gets ID 12.
                                values = string.Format("'{0}', '{1}'", ID, SqlText(device.serial_number));
                                ID += 1;
                                // An empty max or min is stored as an unquoted SQL NULL. A null
                                // value is not equal to "" and becomes the empty literal ''
                                // instead.
                                string max = t.max == "" ? "NULL" : "'" + SqlText(t.max) + "'";
                                string min = t.min == "" ? "NULL" : "'" + SqlText(t.min) + "'";

                                values += ", '" + SqlText(t.tag) + "', '" + SqlText(t.unit) + "', '" + SqlText(t.x0) + "', '" + SqlText(t.x1) + "', '" + SqlText(t.x2) + "', " + max + ", " + min + ", '" + SqlText(t.persistence) + "', '" + SqlText(t.sampling_period) + "', '" + SqlText(t.start_time) + "', '" + SqlText(t.end_time) + "')";
                                values1 = " tag= '" + SqlText(t.tag) + "', unit = '" + SqlText(t.unit) + "', x0= '" + SqlText(t.x0) + "', x1='" + SqlText(t.x1) + "', x2='" + SqlText(t.x2) + "', [max]=" + max + ", [min]=" + min + ", persistence='" + SqlText(t.persistence) + "', sampling_period='" + SqlText(t.sampling_period) + "', start_time='" + SqlText(t.start_time) + "', end_time='" + SqlText(t.end_time) + "' WHERE tag= '" + SqlText(t.tag) + "' AND serial_number = '" + SqlText(device.serial_number) + "'";
                                queries.Add(new Queries
                                {
                                    fields = clave,
                                    values = values
                                });
                                // queries and queriesb are always added together, so the same
                                // index refers to the INSERT and UPDATE for the same element in
                                // the loop below.
                                queriesb.Add(new Queries
                                {
                                    fields = clave1,
                                    values = values1
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format("elementsdetails {0} ZalleBex  {1}.. {2}", device.serial_number, DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 7);
                        string txt = ex.Message;
                    }
                }
                SqlConnection Conn = new SqlConnection(ConnectionString);
                string updateQuery = string.Empty;
                string insertQuery="";
                int i = 0;
                while (i < queries.Count)
                {
                    try
                    {
                        if (Conn.State == ConnectionState.Closed)
                                Conn.Open();
                        insertQuery =queries[i].fields + queries[i].values;
                        updateQuery = queriesb[i].fields + queriesb[i].values; 
                        // updateSensors returns the value the loop uses to choose between keeping
                        // the updated row and inserting a new one. Both 0 and -1 count as "no
                        // existing row".
                        int result =UtilsSql.updateSensors(updateQuery, Conn);
                     eventLogZalleBex.WriteEntry(string.Format("elementsdetails update {0} respuesta {1} ZalleBex  {2}.. ", result, updateQuery, DateTime.Now.ToString()), EventLogEntryType.Information, 7);
                        updateQuery = string.Empty;
                        if (result == 0 || result == -1)

                        {
                            eventLogZalleBex.WriteEntry("elementsdetails insert Query " + insertQuery + " ZalleBex  " + DateTime.Now.ToString() + ".. ", EventLogEntryType.Information, 7);
                            UtilsSql.insertSensors(insertQuery, Conn, eventLogZalleBex);
                        }
                        insertQuery = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format(" Queries ZalleBex  {0}.. {1}", DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 8);
                        string txt = ex.Message;
                    }
                    i++;
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                eventLogZalleBex.WriteEntry(string.Format("elementsdetails {0} ZalleBex  {1}.. {2}", ex, DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 9);

            }

        }


        /// <summary>
        /// Refreshes the device catalog. It fetches the device list once, upserts the element
        /// details, then replaces all rows in ListAllDevices and rebuilds the elements table. When
        /// the device list is null, the details step is skipped and the method returns before
        /// deleting anything, so the previous rows stay.
        /// </summary>
        private void sensores()
        {
            try
            {
                List<listalldevices> respuesta = Kunakcomm.ListAllDevices(url_prefix, user_id, password);
                if (respuesta != null)
                    elementsdetails(respuesta);
                string clave = "INSERT INTO ListAllDevices (serial_number, tag,status, last_connection_ts, locationlatitude,locationlongitude) VALUES (";
                string values = string.Empty;
                if (respuesta == null)
                    return;
                SqlConnection Conn = new SqlConnection(ConnectionString);
                // ListAllDevices is fully replaced: it is cleared here and then refilled row by
                // row.
                UtilsSql.deletedatostabla(Conn, "DELETE FROM ListAllDevices");
                foreach (listalldevices device in respuesta)
                {


                    try
                    {
                        // A device with no location object throws here. The catch logs it and
                        // skips only that device.
                        values = clave + string.Format("'{0}', '{1}','{2}','{3}','{4}'", SqlText(device.serial_number), SqlText(device.tag), SqlText(device.status), SqlText(device.last_connection_ts), SqlText(device.location.latitude)) + ",'" + SqlText(device.location.longitude) + "' )";

                        if (Conn.State == ConnectionState.Closed)
                                Conn.Open();
                        eventLogZalleBex.WriteEntry(" AllElements " + values + " " + DateTime.Now.ToString() + " ..",
                    EventLogEntryType.Information, 11);

                        UtilsSql.insertSensors(values, Conn, eventLogZalleBex);
                    }
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format("sensores {0} ZalleBex  {1}.. {2}", ex, DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 10);
                    }
                }
                if (Conn.State != ConnectionState.Closed)
                        Conn.Close();
                // Runs after ListAllDevices is written. It asks the API again for each device's
                // element names.
                elements(respuesta);
            }
            catch (Exception ex)
            {
                eventLogZalleBex.WriteEntry(string.Format("Sensores KunaK {0} ZalleBex  {1}.. {2}", ex, DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 11);

            }

        }

        private void eventLogZalleBex_EntryWritten(object sender, EntryWrittenEventArgs e)
        {

        }

        /// <summary>
        /// Writes one REGISTROS row per device that has more than four elements. It fetches each
        /// element's latest reading and uses the element names as columns. Runs once at start and
        /// then from the timer.
        /// </summary>
        private void Refresh()
        {
            List<listalldevices> response = Kunakcomm.ListAllDevices(url_prefix, user_id, password);
            if (response == null)
            {
                eventLogZalleBex.WriteEntry("Refresh, no obtivimos respuesta " + url_prefix + " " + user_id + "  " + DateTime.Now.ToString() + ".. ", EventLogEntryType.Information, 12);
                return;
            }
            try
            {
                List<dispositivos> dispositivos = new List<dispositivos>();

                foreach (listalldevices dispositivo in response)
                {
                    try
                    {
                        eventLogZalleBex.WriteEntry("Refresh, elementos dispositivo " + dispositivo.serial_number + "  " + DateTime.Now.ToString() + ".. ", EventLogEntryType.Information, 12);
                        List<string> elementos = Kunakcomm.ListAllElements(url_prefix, dispositivo.serial_number, user_id, password);

                        if (elementos != null)
                        {
                            string el = string.Empty;
                            foreach (string elemento in elementos)
                            {
                                el += elemento + ",";
                            }
                            dispositivos.Add(new dispositivos
                            {
                                device_id = dispositivo.serial_number,
                                status = dispositivo.status,
                                elements = el.Substring(0, el.Length - 1)

                            });

                        }
                    }
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format("Refresh {0} ZalleBex  {1}.. {2}", dispositivo.serial_number, DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 12);

                    }
                }

                string clave = "Insert INTO REGISTROS (Serial_Number, Saved, Sensor, ";
                string values = string.Empty;
                List<Queries> queries = new List<Queries>();
                foreach (var disp in dispositivos)
                {
                    try
                    {
                        string[] lista = disp.elements.Split(',');
                        // Devices with four or fewer elements are skipped, so no row is written
                        // for them.
                        if(lista.Length > 4)
                        {
                            // Each row starts with the serial number, the local save time
                            // formatted as yyyy-MM-dd HH:mm:ss, and the device status in the
                            // Sensor column.
                            values = "'" + SqlText(disp.device_id) + "', '"+ DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', '" + SqlText(string.Format("{0}", disp.status)) + "',";
                            foreach (var item in lista)
                            {

                                // One HTTP request is made per element. When the result is null,
                                // both the column and the value are skipped, so the two lists
                                // always have the same length.
                                readinformation response1 = Kunakcomm.ReadInformation(url_prefix, disp.device_id, item, user_id, password);
                                if (response1 != null)
                                {
                                    // Builds a bracketed column name. Spaces and dots become
                                    // underscores, and ']' is doubled. For example, "Air temp.1"
                                    // becomes "[Air_temp_1], ".
                                    string cl = "[" + item.Replace(' ', '_').Replace("]", "]]") + "], ";
                                    cl = cl.Replace('.', '_');
                                    clave += cl;
                                    // "F" with en-US gives two decimals and a '.' separator
                                    // whatever the server's culture is. For example, 21.456 is
                                    // written as '21.46'.
                                    values += "'" + response1.last_read.value.ToString("F", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "', ";
                                }
                            }
                            // Removes the final ", " from the column list. If no element could be
                            // read, the columns are just Serial_Number, Saved and Sensor.
                            clave = clave.Substring(0, clave.Length - 2) + ") Values (";
                            queries.Add(new Queries
                            {
                                fields = clave,
                                values = values
                            });
                             clave = "Insert INTO REGISTROS (Serial_Number, Saved, Sensor, ";
                             values = string.Empty;
                        }


                    }
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format("Refresh {0} ZalleBex  {1}.. {2}", ex, DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 13);
                        // Resets the column list so the next device does not inherit a partial
                        // one. values needs no reset because it is assigned fresh for each device.
                        clave = "Insert INTO REGISTROS (Serial_Number, Saved, Sensor, ";
                    }
                }

                SqlConnection Conn = new SqlConnection(ConnectionString);
                foreach (Queries item in queries)
                {
                    try
                    {
                        if (Conn.State == ConnectionState.Closed)
                                Conn.Open();
                        // Removes the trailing ", " from the values and closes the parenthesis,
                        // completing the INSERT.
                        string query = item.fields + item.values.Substring(0, item.values.Length - 2) + ")";

                        UtilsSql.insertSensors(query, Conn, eventLogZalleBex);
                    }
                     
                    catch (Exception ex)
                    {
                        eventLogZalleBex.WriteEntry(string.Format("Refresh Queries {0} ZalleBex  {1}.. {2}", ex, DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 14);
                    }
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                eventLogZalleBex.WriteEntry(string.Format("Refresh {0} ZalleBex  {1}.. {2}", ex, DateTime.Now.ToString(), ex), EventLogEntryType.Warning, 15);

            }
        }
    }
}
