/*
 * Holds SQL Server statement text as string constants, plus one helper that turns JSON into a
 * System.Data.DataTable; nothing here opens a connection or runs a command. The query texts come
 * in three shapes. Some end in "= " and the caller appends the value. Some carry {0}/{1}
 * placeholders for string.Format. The insert and update texts use @-named parameters that a
 * command must bind. The two UPDATE texts need both formatting and binding. The CREATE TABLE texts
 * define the columns the other statements read and write, so a column change has to be made in
 * both places.
 */
namespace ZalleBex.DbUtils
{
    using System;
    /// <summary>
    /// Every member except the two conversion methods is const, so the compiler copies each value
    /// into the code that uses it. Callers must be rebuilt after a value changes.
    /// </summary>
    internal class defintionsDatabase
    {
        #region queries
        #region Querys
        /// <summary>
        /// Ends in "table_name = " with no quote, so the caller appends the name with its own SQL
        /// quotes, for example 'CLOUDTIMEAEOS'. Exist is 0 when no table matches and counts one per
        /// schema otherwise, so test for greater than zero rather than equal to one.
        /// </summary>
        public const string ExistTable = "SELECT count(*) as Exist from INFORMATION_SCHEMA.TABLES where table_name = ";

        /// <summary>
        /// Compares against the bigint PROFILEID, so a bare number can be appended. Id is the
        /// primary key and never null, so COUNT(Id) equals the number of matching rows.
        /// </summary>
        public const string ExistPresenceprofileId = "SELECT COUNT (Id) FROM [dbo].[CLOUDTIMEAEOS] Where PROFILEID= ";


        /// <summary>
        /// On an empty table MAX returns one row holding NULL, so the reader sees DBNull rather
        /// than 0. ID has no IDENTITY in CreateTable, so a caller builds the next key from this,
        /// e.g. max 41 gives 42.
        /// </summary>
        public const string LastPosId = "SELECT MAX(Id) FROM [dbo].[CLOUDTIMEAEOS]  ";

        /// <summary>
        /// The {0} value is wrapped in quotes and compared with the int TEMPLATEID, so SQL Server
        /// converts it implicitly; formatting with 7 yields TEMPLATEID = '7'.
        /// </summary>
        public const string Presencia_Acceso = "SELECT PROFILEDESCRIPTION FROM [dbo].[CLOUDTIMEAEOS]  WHERE TEMPLATEID = '{0}'";

        /// <summary>
        /// Returns the rows that have no template, the complement of Presencia_Acceso.
        /// </summary>
        public const string Acceso = "SELECT PROFILEDESCRIPTION FROM [dbo].[CLOUDTIMEAEOS]  WHERE TEMPLATEID IS NULL";

        /// <summary>
        /// PROFILEDESCRIPTION is nvarchar, so the appended text must carry its own quotes.
        /// </summary>
        public const string ExistPresenceprofiledesc = "SELECT COUNT (Id) FROM [dbo].[CLOUDTIMEAEOS] Where PROFILEDESCRIPTION= ";
        #endregion
        #region Creations

        /// <summary>
        /// ID is a plain int primary key without IDENTITY, so every insert must supply a new value.
        /// TEMPLATEID and TEMPLATEDESCRIPTION allow NULL, which is what Acceso selects on.
        /// </summary>
        public const string CreateTable = @"CREATE TABLE [dbo].[CLOUDTIMEAEOS](
	            [ID] [int] NOT NULL,
	            [PROFILEID] [bigint] NOT NULL,
	            [PROFILEDESCRIPTION] [nvarchar] (256) NULL,
	            [TEMPLATEID] [int] NULL,
	            [TEMPLATEDESCRIPTION] [nvarchar] (256) NULL,
	            [STATUSTIME] [datetime] NULL,
             CONSTRAINT [CLOUDTIMEAEOS_PK] PRIMARY KEY CLUSTERED 
            (
	            [ID] ASC
            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, 
            ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]
            ) ON [PRIMARY]";

        /// <summary>
        /// ELEMENT and DESCRIPTION use the user-defined type NameType, which must already exist in
        /// the database or this CREATE fails.
        /// </summary>
        public const string CreateTabletypes = @"CREATE TABLE[dbo].[CategoryTypes] ([ID][int] NOT NULL,
        [DATAID][uniqueidentifier] NOT NULL,
        [ELEMENT][NameType] NULL,         
        [DESCRIPTION][NameType] NULL,
        [LANGUAGE][int] NULL,
        [LANGUAGES][xml] NULL,
        [STATUSTIME] [datetime] NULL, 
        CONSTRAINT[CategoryTypes_PK] PRIMARY KEY CLUSTERED([ID] ASC) 
                    WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, 
                        OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON[PRIMARY]) ON[PRIMARY]";

        #endregion

        #region inserts/updates/deletes
        public const string Insertdatas = @"INSERT INTO [dbo].[CLOUDTIMEAEOS] (ID,PROFILEID, PROFILEDESCRIPTION,TEMPLATEID,TEMPLATEDESCRIPTION,STATUSTIME) 
                        VALUES(@ID,@PROFILEID, 
                            @PROFILEDESCRIPTION,@TEMPLATEID,@TEMPLATEDESCRIPTION, @STATUSTIME)";

        public const string updatesdatas = @"UPDATE CLOUDTIMEAEOS SET PROFILEDESCRIPTION = @PROFILEDESCRIPTION,STATUSTIME= @STATUSTIME WHERE PROFILEID= '{0}' ";

        public const string updatesTemplate = @"UPDATE CLOUDTIMEAEOS SET TEMPLATEID= @TEMPLATEID,TEMPLATEDESCRIPTION = @TEMPLATEDESCRIPTION, STATUSTIME= @STATUSTIME WHERE PROFILEID= '{0}' ";
        #endregion

        #region selects
        /// <summary>
        /// Returns DATAID and ELEMENT from Category for the quoted element name formatted into {0}.
        /// </summary>
        public const string SearchColor = "SELECT DATAID, ELEMENT FROM Category Where ELEMENT ='{0}'";

        /// <summary>
        /// The comma join plus A.UniqueId = B.ELEMENT acts as an inner join. {0} is quoted and
        /// filters A.Type, while {1} is inserted raw after it. A caller passes either nothing or a
        /// further condition starting with AND, e.g. "AND A.CameraId = 3".
        /// </summary>
        public const string SearchingDATAs = @"SELECT A.Id as ID, A.CameraId as Camera,  A.ObjectValue as Plate, A.UtcCreated as Utccreated, A.UtcExpires as Utcexpires, 
                            B.PROPERTY as Color, B.PROPERTY1 as Marca, B.PROPERTY2 as tipovehiculo, B.PROPERTY3 as tipoPlate FROM Central.Event_Active A, IAResults B
                            Where A.UniqueId = B.ELEMENT AND A.Type = '{0}' {1} ";
        #endregion
        #endregion

        #region creation tables DB

        /// <summary>
        /// Only this table and REGISTROS number ID with IDENTITY(1,1), so their inserts omit ID and
        /// numbering starts at 1. NUMERIC(9,6) leaves three integer digits, enough for coordinates
        /// up to ±180.
        /// </summary>
        public const string createtablelistAlldevices = "CREATE TABLE[dbo].[ListAllDevices](ID INTEGER IDENTITY(1,1) NOT NULL, serial_number VARCHAR(90) NOT NULL, tag VARCHAR(200) NOT NULL,status INTEGER NULL, last_connection_ts VARCHAR(50)  NULL, locationlatitude NUMERIC(9,6) NULL,locationlongitude  NUMERIC(9,6)  NULL, PRIMARY KEY CLUSTERED(ID ASC)WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF,IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON,OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON[PRIMARY]) ON[PRIMARY]";

        /// <summary>
        /// Without [dbo] this and the following tables are created in the connecting user's default
        /// schema. Timestamps are stored as VARCHAR(50), so they sort and compare as text.
        /// </summary>
        public const string createtablereadiInformation = "CREATE TABLE ReadInformation( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, tag VARCHAR(50) NULL, registration_ts VARCHAR(50) NULL, custom_status INTEGER NOT NULL,firmware_version VARCHAR(50) NULL, part_number VARCHAR(50) NULL, type VARCHAR(50) NULL, PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";


        /// <summary>
        /// The table name is spelled communcationsinfo, and queries must use that exact spelling.
        /// network_mode is NOT NULL, so an insert must always provide it.
        /// </summary>
        public const string createtablecommunicationInfo = "CREATE TABLE communcationsinfo( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, sim_iccid VARCHAR(50) NULL, operator VARCHAR(50) NULL, network_mode INTEGER NOT NULL,sim_slot_in_use VARCHAR(50) NULL,  PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";

        /// <summary>
        /// Has no serial_number column, unlike its siblings, so a row relates to a device only
        /// through ID. shutdown_charge_under NUMERIC(8,6) holds at most 99.999999.
        /// </summary>
        public const string createtablestatus = "CREATE TABLE status( ID INTEGER  NOT NULL, battery_level VARCHAR(200) NOT NULL, rx_signal_level VARCHAR(50) NULL, last_connection_ts VARCHAR(50) NULL, time_zone_offset INTEGER,time_zone_id VARCHAR(50), sending_period VARCHAR(50) NULL, heartbeat BIT, heartbeat_alarm_persistence INTEGER, particle_sensor_low_power BIT, shutdown_charge_under NUMERIC(8,6), PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";

        /// <summary>
        /// Latitude and longitude are text here, whereas ListAllDevices stores them as
        /// NUMERIC(9,6).
        /// </summary>
        public const string createtablelocation = "CREATE TABLE location( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, latitude VARCHAR(50) NULL, longitude VARCHAR(50) NULL, altitude VARCHAR(50) NULL,description VARCHAR(100) NULL,  PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";

        /// <summary>
        /// The pending settings are all nullable text, so a partial configuration can be stored.
        /// </summary>
        public const string createtablenextconfiguration = "CREATE TABLE nextconfiguration( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, next_sending_period VARCHAR(50) NULL, next_particle_sensor_low_power VARCHAR(50) NULL, next_shutdown_charge_under VARCHAR(50) NULL,description VARCHAR(100) NULL,  PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";

        /// <summary>
        /// Calibration and expiry dates are VARCHAR(50), so they are not checked as dates.
        /// </summary>
        public const string createtablecartridges = "CREATE TABLE cartridges( ID INTEGER  NOT NULL, serial_number VARCHAR(200) NOT NULL, position INTEGER NULL, cartridge_serial_number VARCHAR(50) NULL, cartridge_part_number VARCHAR(50) NULL,element_name VARCHAR(50) NULL, factory_cal_date VARCHAR(50) NULL, expiry_date VARCHAR(50) NULL, last_cal_date VARCHAR(50) NULL, cal_conditions VARCHAR(50) NULL, PRIMARY KEY CLUSTERED ([ID] ASC) WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";
        /// <summary>
        /// One row per element name, keyed by ID and tied to a device by serial_number.
        /// </summary>
        public const string createtableelements = "CREATE TABLE elements(ID INTEGER  NOT NULL ,serial_number VARCHAR(50) NOT NULL, elements VARCHAR(50) NOT NULL, PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";

        /// <summary>
        /// x0, x1 and x2 are NUMERIC(8,6) and hold at most 99.999999, so 123.5 fails with an
        /// arithmetic overflow. max and min allow up to 999.999999.
        /// </summary>
        public const string createtablelistAllelements = "CREATE TABLE ListAllElements (ID INTEGER  NOT NULL ,serial_number VARCHAR(50) NOT NULL, tag VARCHAR(50) NOT NULL, unit VARCHAR(20),x0 NUMERIC(8,6) NOT NULL,x1 NUMERIC(8,6) NOT NULL,x2 NUMERIC(8,6) NOT NULL ,max NUMERIC(9,6),min NUMERIC(9,6), persistence INTEGER  NOT NULL, sampling_period INTEGER  NOT NULL,start_time DATETIME  NOT NULL, end_time DATETIME  NOT NULL,PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON,ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";


        /// <summary>
        /// start_time and end_time are TIME here but DATETIME in ListAllElements. tag allows 7
        /// characters, and last_readvalue NUMERIC(5,2) tops out at 999.99.
        /// </summary>
        public const string createtablereadInformationElement = "CREATE TABLE readInformationElement (ID INTEGER  NOT NULL,tag VARCHAR(7) NOT NULL ,unit VARCHAR(10) NOT NULL,x0  NUMERIC(8,6) NOT NULL,x1 NUMERIC(8,6) NOT NULL,x2 NUMERIC(8,6) NOT NULL,max NUMERIC(8,6),min NUMERIC(8,6), persistence INTEGER  NOT NULL,sampling_period  INTEGER  NOT NULL,start_time  Time NOT NULL,end_time Time  NOT NULL, next_confignext_x0  VARCHAR(30),next_confignext_x1 VARCHAR(30),next_confignext_x2  VARCHAR(30),next_confignext_max  VARCHAR(30),next_confignext_min VARCHAR(30),next_confignext_persistence     VARCHAR(30) ,next_confignext_sampling_period VARCHAR(30),next_confignext_start_time VARCHAR(30),next_confignext_end_time  VARCHAR(30)  ,config_technician  VARCHAR(30),serial_number VARCHAR(30),model  VARCHAR(30) ,manufacturer VARCHAR(30) ,decimal_places  INTEGER  NOT NULL,last_readvalue  NUMERIC(5,2) NOT NULL,last_readts INTEGER  NOT NULL,PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";

        /// <summary>
        /// Each measurement column is NUMERIC(8,4), so values above 9999.9999 overflow on insert.
        /// Saved and Serial_number are the only required fields besides ID.
        /// </summary>
        public const string createtableREGISTROS = "CREATE TABLE REGISTROS (ID INTEGER IDENTITY(1,1) NOT NULL, Serial_number varchar(50) NOT NULL, Saved DATETIME NOT NULL, Sensor INTEGER NULL,AQI NUMERIC (8,4) NULL, Battery NUMERIC (8,4) NULL, Charge NUMERIC (8,4) NULL, CO_GC NUMERIC (8,4) NULL, CO_GCc NUMERIC (8,4) NULL, CO_GCc_AVG1H NUMERIC (8,4) NULL, CO_GCc_AVG8H NUMERIC (8,4) NULL, CO2_GCc NUMERIC (8,4) NULL, CO2_GCc_AVG1H NUMERIC (8,4) NULL, CO2_GCc_AVG24H NUMERIC (8,4) NULL,Humidity_ext NUMERIC (8,4) NULL, LAeq NUMERIC (8,4) NULL, LAeq_AVG1H NUMERIC (8,4) NULL, NO_GC NUMERIC (8,4) NULL,NO_GCc NUMERIC (8,4) NULL, NO_GCc_AVG1H NUMERIC (8,4) NULL, NO2_GC NUMERIC (8,4) NULL, NO2_GCc NUMERIC (8,4) NULL, NO2_GCc_AVG1H NUMERIC (8,4) NULL, NO2_GCc_AVG24H NUMERIC (8,4) NULL, NOx_GCc NUMERIC (8,4) NULL, NOx_GCc_AVG1H NUMERIC (8,4) NULL, O3_GC NUMERIC (8,4) NULL, O3_GCc NUMERIC (8,4) NULL, O3_GCc_AVG1H NUMERIC (8,4) NULL, O3_GCc_AVG8H NUMERIC (8,4) NULL, PM_SFR NUMERIC (8,4) NULL, PM1 NUMERIC (8,4) NULL, PM1_AVG1H NUMERIC (8,4) NULL, PM10 NUMERIC (8,4) NULL, PM10_AVG1H NUMERIC (8,4) NULL, PM10_AVG24H NUMERIC (8,4) NULL, PM2_5 NUMERIC (8,4) NULL, PM2_5_AVG1H NUMERIC (8,4) NULL, PM2_5_AVG24H NUMERIC (8,4) NULL, PM4 NUMERIC (8,4) NULL, PM4_AVG1H NUMERIC (8,4) NULL, PM4_AVG24H NUMERIC (8,4) NULL, Pressure NUMERIC (8,4) NULL, Signal NUMERIC (8,4) NULL, SO2_GC NUMERIC (8,4) NULL, SO2_GCc NUMERIC (8,4) NULL, SO2_GCc_AVG1H NUMERIC (8,4) NULL, SO2_GCc_AVG24H NUMERIC (8,4) NULL, Temp NUMERIC (8,4) NULL, Temp_ext NUMERIC (8,4) NULL, TPC NUMERIC (8,4) NULL, TPC_AVG1H NUMERIC (8,4) NULL, TSP NUMERIC (8,4) NULL, TSP_AVG1H NUMERIC (8,4) NULL, TSP_AVG24H NUMERIC (8,4) NULL, W_Speed_AVG NUMERIC (8,4) NULL, W_Speed_MAX NUMERIC (8,4) NULL, W_Vane_AVG NUMERIC (8,4) NULL, Dew_Point NUMERIC (8,4) NULL,  PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON [PRIMARY]) ON [PRIMARY]";


        #endregion

        #region Conversions
        /// <summary>
        /// Parses strJSON through GetJSONToDataTableUsingNewtonSoftDll; any parse exception reaches
        /// the caller.
        /// </summary>
        public void insertJsonToDataTable(string strJSON)
        {
            var dt = GetJSONToDataTableUsingNewtonSoftDll(strJSON);
        }


        /// <summary>
        /// Expects a JSON array of objects: each object becomes a row, and property names become
        /// columns. For example, [{"id":1,"tag":"A"}] yields one row with columns id and tag.
        /// Malformed JSON throws a Newtonsoft JsonReaderException.
        /// </summary>
        public static System.Data.DataTable GetJSONToDataTableUsingNewtonSoftDll(string JSONData)
        {
            // DeserializeObject returns object, so the result is cast to DataTable.
            System.Data.DataTable dt = (System.Data.DataTable)Newtonsoft.Json.JsonConvert.DeserializeObject(JSONData, (typeof(System.Data.DataTable)));
            return dt;
        }

        #endregion

    }
}
