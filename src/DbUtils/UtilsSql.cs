/*
 * Wraps SQL Server access through ADO.NET: checking for and creating databases and tables, reading
 * and writing CLOUDTIMEAEOS rows, and running statement text built by the caller. IsTableExisting
 * and CreateDatabase open their own connections from a connection string, while the rest share a
 * SqlConnection the caller owns. createtable opens and closes that connection itself, so it must
 * be closed on entry. deletedatostabla, updateSensors, insertSensors and PresenciaOAccesoList open
 * it only when closed and leave it open, while ExistProfiles, insert, updateProfile and
 * updateTemplate need it already open. Most methods turn exceptions into false, -1 or a partial
 * list, but insert, updateProfile and updateTemplate pass them on.
 */
using ZalleBex.Properties;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace ZalleBex.DbUtils
{
    class UtilsSql
    {
        /// <summary>
        /// Keys accepted by the switch in createtable, one per case. A key picks the statement, but
        /// the created table can be named differently, such as readiInformation creating
        /// ReadInformation and communicationInfo creating communcationsinfo, which matters when
        /// checking the result with IsTableExisting.
        /// </summary>
        public static string[] tablasACrear = { "ListAllDevices" , "readiInformation", "communicationInfo", "status",
            "location","nextconfiguration","cartridges","elements","listAllelements","readInformationElement","REGISTROS" };
        /// <summary>
        /// Returns true when INFORMATION_SCHEMA.TABLES lists at least one table with the given
        /// name, using a connection it opens and disposes itself. When schema is non-empty, the
        /// match is also limited to that schema and to the catalog written into the query text.
        /// </summary>
        public static bool IsTableExisting(string table, string schema, string catalog,string _connectionString)
        {
            bool encontrado = false;
            // The table name is bound as a parameter, so it is compared as a value and not spliced
            // into the SQL.
            string strSql = "SELECT count(*) as Exist from INFORMATION_SCHEMA.TABLES where table_name = @table ";
            // A null schema also passes this test, so the clause is added with @schema bound to
            // DBNull. TABLE_SCHEMA = NULL is never true, so the count is 0 and the result is
            // false.
            if (schema != String.Empty)
                strSql = strSql + " and TABLE_SCHEMA = @schema AND TABLE_CATALOG = 'Survillance'";
            try
            {
                using (SqlConnection cnn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(strSql, cnn))
                    {
                        cmd.Parameters.AddWithValue("@table", (object)table ?? DBNull.Value);
                        if (schema != String.Empty)
                            cmd.Parameters.AddWithValue("@schema", (object)schema ?? DBNull.Value);

                        // Open the connection and execute
                        cnn.Open();

                        int val = (int)cmd.ExecuteScalar();
                        SqlDataReader reader = cmd.ExecuteReader(); // execute SQL statement
                        reader.Read(); // read the result set                                        
                        var f = reader[0];
                        // The single result row holds the count, and any non-zero value, e.g. 1
                        // for one matching table, gives true.
                        encontrado = (int)f != 0;
                    }
                }
                return encontrado;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                // Any failure, such as a bad connection string or an unreachable server, returns
                // false, the same answer as a missing table.
                return false;
            }
        }
        /// <summary>
        /// Creates database dbName unless sys.databases already lists it. The result is false only
        /// when an exception occurs, so a database that already exists still gives true.
        /// </summary>
        public static bool CreateDatabase(string connectionString, string dbName)
        {
            bool blnResult = true;

            string sqlExisteDB = "SELECT database_id FROM sys.databases WHERE Name = @dbName";
            // Closing brackets are doubled so the name stays inside the [ ] delimiters, e.g. a]b
            // becomes CREATE DATABASE [a]]b];. A null name is treated as empty.
            string sqlCreateDbQuery = "CREATE DATABASE [" + (dbName ?? string.Empty).Replace("]", "]]") + "];";
            // Every occurrence of Sensors in the connection string becomes master, so both the
            // check and the CREATE run against master. A string without that text is used
            // unchanged.
            string nueva = connectionString.Replace("Sensors", "master");
            SqlConnection tmpConn = new SqlConnection(nueva);
            SqlCommand sqlCmd = new SqlCommand(sqlExisteDB, tmpConn);
            sqlCmd.Parameters.AddWithValue("@dbName", (object)dbName ?? DBNull.Value);
            try
            {
                tmpConn.Open();
                object resultObj = sqlCmd.ExecuteScalar();
                int databaseID = 0;
                // No row means no such database: ExecuteScalar returns null and databaseID stays
                // 0.
                if (resultObj != null)
                {
                    int.TryParse(resultObj.ToString(), out databaseID);
                }

                // Zero or less, including a value that failed to parse, counts as absent.
                bool noExisteDB = (databaseID <= 0);
                if (noExisteDB)
                {
                    sqlCmd = new SqlCommand(sqlCreateDbQuery, tmpConn);
                    sqlCmd.ExecuteNonQuery();
                    Console.WriteLine("Database is created successfully");
                }
                else Console.WriteLine("Database Exist ");
            }
            catch (Exception ex)
            {
                blnResult = false;
            }
            finally
            {
                if (tmpConn.State == System.Data.ConnectionState.Open)
                {
                    tmpConn.Close();
                }
            }
            return blnResult;
        }

        /// <summary>
        /// Returns PROFILEDESCRIPTION for every CLOUDTIMEAEOS row with the given TEMPLATEID, or for
        /// rows with no template when profileId is -1. The id is written into the SQL text in
        /// quotes, e.g. 5 gives WHERE TEMPLATEID = '5'.
        /// </summary>
        public static List<string> PresenciaOAccesoList(long profileId, SqlConnection con)
        {
            string sqlQuery = profileId == -1 ?
                                "SELECT PROFILEDESCRIPTION FROM [dbo].[CLOUDTIMEAEOS]  WHERE TEMPLATEID IS NULL" :
                                string.Format("SELECT PROFILEDESCRIPTION FROM [dbo].[CLOUDTIMEAEOS]  WHERE TEMPLATEID = '{0}'", profileId);
            List<string> resultList = new List<string>();
            try
            {
                using (SqlCommand cmd = new SqlCommand(sqlQuery, con))
                {
                    // The connection is opened only if closed, and it is left open for the caller.
                    if (con.State == System.Data.ConnectionState.Closed) con.Open();

                    cmd.Prepare();

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read()) // read the result set
                        {
                            // ToString turns a NULL description into an empty string instead of
                            // skipping the row.
                            resultList.Add(reader[0].ToString());
                        }
                        reader.Close(); // close the reader
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                // On any exception, the descriptions read so far are returned, which is an empty
                // list if the query itself failed.
                return resultList;
            }
        }
        /// <summary>
        /// Reports whether CLOUDTIMEAEOS has a matching row. When Id is -1 it matches by
        /// PROFILEDESCRIPTION; otherwise it matches by PROFILEID and ignores description. The
        /// connection is not opened here, so a closed one ends in the catch and returns false.
        /// </summary>
        public static bool ExistProfiles(long Id, string description, SqlConnection connection)
        {
            string query = Id == -1 ?
                "SELECT COUNT (Id) FROM [dbo].[CLOUDTIMEAEOS] Where PROFILEDESCRIPTION= @description" :
               "SELECT COUNT (Id) FROM [dbo].[CLOUDTIMEAEOS] Where PROFILEID= " + string.Format("'{0}'", Id);
            bool returnValue = false;
            try
            {
                using (SqlCommand cmd = new SqlCommand(query, connection))
                {
                    if (Id == -1)
                        cmd.Parameters.Add("@description", SqlDbType.VarChar, 90).Value = (object)description ?? DBNull.Value;

                    cmd.Prepare();
                    var res = (int)cmd.ExecuteScalar();
                    var rdr = cmd.ExecuteScalar();
                    // COUNT yields an int, so the cast holds, and any count above 0, e.g. 2
                    // duplicate rows, gives true.
                    returnValue = (int)rdr != 0;
                }


                return returnValue;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Runs the CREATE TABLE statement chosen by tabla and returns true once it has run. The
        /// method calls Open itself, so the connection must be closed on entry; an already open one
        /// makes Open throw and the method return false.
        /// </summary>
        public static bool createtable(SqlConnection connection, string tabla)
        {
            try
            {
                // 1. Crear el comando SQL para crear la tabla
                SqlCommand command = null;
                string s = string.Empty;
                // Keys are matched case-sensitively. A key outside the cases leaves command null,
                // so ExecuteScalar throws and the method returns false.
                switch (tabla)
                {
                    case "ListAllDevices":
                        // Only ListAllDevices and REGISTROS make ID an IDENTITY(1,1) column; in
                        // the other tables the inserting code must supply ID. NUMERIC(9,6) holds
                        // up to 999.999999, which covers coordinates of ±180 with six decimals.
                        command = new SqlCommand("CREATE TABLE[dbo].[ListAllDevices](ID INTEGER IDENTITY(1,1) NOT NULL, serial_number VARCHAR(90) NOT NULL, tag VARCHAR(200) NOT NULL," +
                           "status INTEGER NULL, last_connection_ts VARCHAR(50)  NULL, locationlatitude NUMERIC(9,6) NULL," +
                           "locationlongitude  NUMERIC(9,6)  NULL, PRIMARY KEY CLUSTERED(ID ASC)WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF," +
                           "IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON," +
                           "OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON[PRIMARY]) ON[PRIMARY]", connection);
                        break;
                    
                    case "readiInformation":
                        command = new SqlCommand("CREATE TABLE ReadInformation( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, tag VARCHAR(50) NULL, registration_ts VARCHAR(50) NULL, " +
                                            "custom_status INTEGER NOT NULL,firmware_version VARCHAR(50) NULL, part_number VARCHAR(50) NULL, type VARCHAR(50) NULL, " +
                                            "PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "communicationInfo":
                        command = new SqlCommand("CREATE TABLE communcationsinfo( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, sim_iccid VARCHAR(50) NULL, operator VARCHAR(50) NULL, " +
                                                    "network_mode INTEGER NOT NULL,sim_slot_in_use VARCHAR(50) NULL,  PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "status":
                        command = new SqlCommand("CREATE TABLE status( ID INTEGER  NOT NULL, battery_level VARCHAR(200) NOT NULL, rx_signal_level VARCHAR(50) NULL, last_connection_ts VARCHAR(50) NULL, " +
                                                    "time_zone_offset INTEGER,time_zone_id VARCHAR(50), sending_period VARCHAR(50) NULL, heartbeat BIT, heartbeat_alarm_persistence INTEGER, " +
                                                    "particle_sensor_low_power BIT, shutdown_charge_under NUMERIC(8,6), PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "location":
                        command = new SqlCommand("CREATE TABLE location( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, latitude VARCHAR(50) NULL, longitude VARCHAR(50) NULL, " +
                                                    "altitude VARCHAR(50) NULL,description VARCHAR(100) NULL,  PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "nextconfiguration":
                        command = new SqlCommand("CREATE TABLE nextconfiguration( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, next_sending_period VARCHAR(50) NULL, " +
                                                    "next_particle_sensor_low_power VARCHAR(50) NULL, next_shutdown_charge_under VARCHAR(50) NULL,description VARCHAR(100) NULL,  PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "cartridges":
                        command = new SqlCommand("CREATE TABLE cartridges( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, position INTEGER NULL, cartridge_serial_number VARCHAR(50) NULL, " +
                                                    "cartridge_part_number VARCHAR(50) NULL,element_name VARCHAR(50) NULL, factory_cal_date VARCHAR(50) NULL, expiry_date VARCHAR(50) NULL, last_cal_date VARCHAR(50) NULL, " +
                                                    "cal_conditions VARCHAR(50) NULL, PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "elements":
                        command = new SqlCommand("CREATE TABLE elements(ID INTEGER  NOT NULL ,serial_number VARCHAR(50) NOT NULL, elements VARCHAR(50) NOT NULL, " +
                                                    "PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "listAllelements":
                        // NUMERIC(8,6) leaves two digits before the point, so x0, x1 and x2 hold
                        // magnitudes up to 99.999999, while max and min use NUMERIC(9,6) for
                        // three.
                        command = new SqlCommand("CREATE TABLE ListAllElements (ID INTEGER  NOT NULL ,serial_number VARCHAR(50) NOT NULL, tag VARCHAR(50) NOT NULL, unit VARCHAR(20)," +
                                                        "x0 NUMERIC(8,6) NOT NULL,x1 NUMERIC(8,6) NOT NULL,x2 NUMERIC(8,6) NOT NULL ,max NUMERIC(9,6),min NUMERIC(9,6), persistence INTEGER  NOT NULL, " +
                                                        "sampling_period INTEGER  NOT NULL,start_time DATETIME  NOT NULL, end_time DATETIME  NOT NULL,PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, " +
                                                        "IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON,ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "readInformationElement":
                        // Here max and min are NUMERIC(8,6), last_readvalue as NUMERIC(5,2) holds
                        // up to 999.99, and start_time and end_time are TIME rather than the
                        // DATETIME used in ListAllElements.
                        command = new SqlCommand("CREATE TABLE readInformationElement (ID INTEGER  NOT NULL,tag VARCHAR(7) NOT NULL ,unit VARCHAR(10) NOT NULL,x0  NUMERIC(8,6) NOT NULL,x1 NUMERIC(8,6) NOT NULL" +
                            ",x2 NUMERIC(8,6) NOT NULL,max NUMERIC(8,6),min NUMERIC(8,6), persistence INTEGER  NOT NULL,sampling_period  INTEGER  NOT NULL,start_time  Time NOT NULL,end_time Time  NOT NULL, " +
                                                    "next_confignext_x0  VARCHAR(30),next_confignext_x1 VARCHAR(30),next_confignext_x2  VARCHAR(30),next_confignext_max  VARCHAR(30),next_confignext_min VARCHAR(30)," +
                                                    "next_confignext_persistence     VARCHAR(30) ,next_confignext_sampling_period VARCHAR(30),next_confignext_start_time VARCHAR(30),next_confignext_end_time  VARCHAR(30)  ,config_technician " +
                                                    " VARCHAR(30),serial_number VARCHAR(30),model  VARCHAR(30) ,manufacturer VARCHAR(30) ,decimal_places  INTEGER  NOT NULL,last_readvalue  NUMERIC(5,2) NOT NULL,last_readts " +
                                                    "INTEGER  NOT NULL,PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                    case "REGISTROS":
                        // Each measurement column is NUMERIC(8,4), with four digits on each side
                        // of the point, so values up to 9999.9999 fit and larger ones make the
                        // insert fail. Only Serial_number and Saved are required.
                        command = new SqlCommand("CREATE TABLE REGISTROS (ID INTEGER IDENTITY(1,1) NOT NULL, Serial_number varchar(50) NOT NULL, Saved DATETIME NOT NULL, Sensor INTEGER NULL,"+
            "AQI NUMERIC (8,4) NULL, Battery NUMERIC (8,4) NULL, Charge NUMERIC (8,4) NULL, CO_GC NUMERIC (8,4) NULL, CO_GCc NUMERIC (8,4) NULL, CO_GCc_AVG1H NUMERIC (8,4) NULL, CO_GCc_AVG8H NUMERIC (8,4) NULL,"+
            " CO2_GCc NUMERIC (8,4) NULL, CO2_GCc_AVG1H NUMERIC (8,4) NULL, CO2_GCc_AVG24H NUMERIC (8,4) NULL,Humidity_ext NUMERIC (8,4) NULL, LAeq NUMERIC (8,4) NULL, LAeq_AVG1H NUMERIC (8,4) NULL, NO_GC NUMERIC (8,4) NULL,"+
            "NO_GCc NUMERIC (8,4) NULL, NO_GCc_AVG1H NUMERIC (8,4) NULL, NO2_GC NUMERIC (8,4) NULL, NO2_GCc NUMERIC (8,4) NULL, NO2_GCc_AVG1H NUMERIC (8,4) NULL, NO2_GCc_AVG24H NUMERIC (8,4) NULL, NOx_GCc NUMERIC (8,4) NULL,"+
            " NOx_GCc_AVG1H NUMERIC (8,4) NULL, O3_GC NUMERIC (8,4) NULL, O3_GCc NUMERIC (8,4) NULL, O3_GCc_AVG1H NUMERIC (8,4) NULL, O3_GCc_AVG8H NUMERIC (8,4) NULL, PM_SFR NUMERIC (8,4) NULL, PM1 NUMERIC (8,4) NULL,"+
            " PM1_AVG1H NUMERIC (8,4) NULL, PM10 NUMERIC (8,4) NULL, PM10_AVG1H NUMERIC (8,4) NULL, PM10_AVG24H NUMERIC (8,4) NULL, PM2_5 NUMERIC (8,4) NULL, PM2_5_AVG1H NUMERIC (8,4) NULL, PM2_5_AVG24H NUMERIC (8,4) NULL,"+
            " PM4 NUMERIC (8,4) NULL, PM4_AVG1H NUMERIC (8,4) NULL, PM4_AVG24H NUMERIC (8,4) NULL, Pressure NUMERIC (8,4) NULL, Signal NUMERIC (8,4) NULL, SO2_GC NUMERIC (8,4) NULL, SO2_GCc NUMERIC (8,4) NULL,"+
            " SO2_GCc_AVG1H NUMERIC (8,4) NULL, SO2_GCc_AVG24H NUMERIC (8,4) NULL, Temp NUMERIC (8,4) NULL, Temp_ext NUMERIC (8,4) NULL, TPC NUMERIC (8,4) NULL, TPC_AVG1H NUMERIC (8,4) NULL, TSP NUMERIC (8,4) NULL, TSP_AVG1H NUMERIC (8,4) NULL,"+
            " TSP_AVG24H NUMERIC (8,4) NULL, W_Speed_AVG NUMERIC (8,4) NULL, W_Speed_MAX NUMERIC (8,4) NULL, W_Vane_AVG NUMERIC (8,4) NULL, Dew_Point NUMERIC (8,4) NULL,  PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF,"+
            " STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]", connection);
                        break;
                }

                // 2. Abrir la conexión
                connection.Open();

                // 3. Ejecutar el comando (crear la tabla en esta base de datos)
                var cols = command.ExecuteScalar();

                // 4. Cerrar la conexión
                connection.Close();
                return true;
            }
            catch (Exception ex)
            {
                // 5. Si hay algún problema, asegurarse de cerrar la conexión
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
                string s = ex.Message;
                // Every failure returns false after the close above, including a table that
                // already exists, an unknown key, or a connection that was already open.
                return false;
            }
        }
        /// <summary>
        /// Executes the caller's statement text as given and reports only success (true) or any
        /// exception (false). The connection is opened if closed and left open.
        /// </summary>
        public static bool deletedatostabla(SqlConnection connection, string query)
        {
            try
            {
                SqlCommand cmd = new SqlCommand(query, connection);


                if (connection.State == System.Data.ConnectionState.Closed) connection.Open();
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the row count from ExecuteNonQuery, e.g. 3 when an UPDATE changes three rows. -1
        /// marks an exception, but ExecuteNonQuery also returns -1 for statements other than
        /// INSERT, UPDATE and DELETE, so that value alone does not mean failure.
        /// </summary>
        public static int updateSensors(string query, SqlConnection connection)
        {

            int result;
            try
            {
                SqlCommand cmd = new SqlCommand(query, connection);
                if (connection.State == System.Data.ConnectionState.Closed) connection.Open();
                result = cmd.ExecuteNonQuery();
                return result;
            }
            catch (Exception ex)
            {
                return -1;
            }

        }
        /// <summary>
        /// An exception is not rethrown; it is written to eventLogZalleBex as a Warning with event
        /// ID 22, together with the local time.
        /// </summary>
        public static void insertSensors(string query, SqlConnection connection, EventLog eventLogZalleBex)
        {
            try
            {
                SqlCommand cmd = new SqlCommand(query, connection);
                if (connection.State == System.Data.ConnectionState.Closed) connection.Open();
                cmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                eventLogZalleBex.WriteEntry($"InsertarSensores {DateTime.Now.ToString()}.. {ex}", EventLogEntryType.Warning, 22);
                string s = ex.Message;
            }
        }
        /// <summary>
        /// Adds a profile with ID set to MAX(Id) + 1, the template columns NULL and STATUSTIME set
        /// to local time. Both commands use the connection as passed, so it must already be open.
        /// </summary>
        public static void insert(PresenceProfiles datos, SqlConnection connection)
        {
            int result = 0;

            SqlCommand command = new SqlCommand();
            command.Connection = connection;
            command.CommandText = "SELECT MAX(Id) FROM [dbo].[CLOUDTIMEAEOS]  ";
            using (SqlCommand cmd = command)
            {

                // MAX over an empty table returns NULL, read back as DBNull, so the first row gets
                // ID 1; otherwise a maximum of 41, for example, makes the new ID 42.
                if (cmd.ExecuteScalar() == DBNull.Value)
                    result = 0;
                else
                    result = Convert.ToInt32(cmd.ExecuteScalar());
            }
            result++;
            SqlCommand command2 = new SqlCommand();
            command2.Connection = connection;
            command2.CommandText = "INSERT INTO [dbo].[CLOUDTIMEAEOS] (ID,PROFILEID, PROFILEDESCRIPTION,TEMPLATEID,TEMPLATEDESCRIPTION,STATUSTIME) \r\n                        VALUES(@ID,@PROFILEID, \r\n                            @PROFILEDESCRIPTION,@TEMPLATEID,@TEMPLATEDESCRIPTION, @STATUSTIME)";
            using (SqlCommand cmd = command2)
            {
                try
                {
                    cmd.Parameters.AddWithValue("@ID", result);
                    cmd.Parameters.AddWithValue("@PROFILEID", datos.ProfileId);
                    cmd.Parameters.AddWithValue("@PROFILEDESCRIPTION", (object)datos.ProfileDescription ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@TEMPLATEID", DBNull.Value);
                    cmd.Parameters.AddWithValue("@TEMPLATEDESCRIPTION", DBNull.Value);
                    cmd.Parameters.AddWithValue("@STATUSTIME", DateTime.Now);
                    // A failure of the insert reaches the caller.
                    var val = Convert.ToInt32(cmd.ExecuteScalar());
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        public static void updateProfile(PresenceProfiles datos, SqlConnection connection)
        {
            SqlCommand command2 = new SqlCommand();
            command2.Connection = connection;
            command2.CommandText = string.Format(defintionsDatabase.updatesdatas, datos.ProfileId);

            using (SqlCommand cmd = command2)
            {
                try
                {
                    cmd.Parameters.AddWithValue("@PROFILEDESCRIPTION", (object)datos.ProfileDescription ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@STATUSTIME", DateTime.Now);
                    var val = Convert.ToInt32(cmd.ExecuteScalar());
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets or clears a profile's template through the updatesTemplate format string, with
        /// ProfileId in {0}. Template -1 writes NULL to both template columns; any other value
        /// writes Template and Description. STATUSTIME gets local time, and exceptions reach the
        /// caller.
        /// </summary>
        public static void updateTemplate(long Template, string Description, PresenceProfiles datos, SqlConnection connection)
        {
            SqlCommand command = new SqlCommand();
            command.Connection = connection;
            command.CommandText = string.Format(defintionsDatabase.updatesTemplate, datos.ProfileId);

            using (SqlCommand cmd = command)
            {
                try
                {
                    if (Template != -1)
                    {
                        cmd.Parameters.AddWithValue("@TEMPLATEID", Template);
                        cmd.Parameters.AddWithValue("@TEMPLATEDESCRIPTION", Description);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@TEMPLATEID", DBNull.Value);
                        cmd.Parameters.AddWithValue("@TEMPLATEDESCRIPTION", DBNull.Value);
                    }
                    cmd.Parameters.AddWithValue("@STATUSTIME", DateTime.Now);
                    var val = Convert.ToInt32(cmd.ExecuteScalar());
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Newtonsoft.Json's DataTable conversion expects a JSON array of objects and makes one
        /// column per property name.
        /// </summary>
        public static void TodataTable(string data)
        {
            System.Data.DataTable dt = (System.Data.DataTable)JsonConvert.DeserializeObject(data, (typeof(System.Data.DataTable)));

            string columnnames = string.Empty;

            int columncount = dt.Columns.Count;

            for (int count = 0; count < columncount; count++)
            {

                // Names are appended with no separator, so columns id and tag give idtag.
                columnnames = columnnames + dt.Columns[count].ColumnName;

            }
            for (int rowcount = 0; rowcount < dt.Rows.Count; rowcount++)
            {
                var itemArray = dt.Rows[rowcount].ItemArray;
                

            }
            
        }

    }
   
}
