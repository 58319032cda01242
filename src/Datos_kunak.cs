/*
 * Plain data classes that hold sensor readings, device and measured-element metadata, parking
 * occupancy rows and LED panel layouts, plus JSON templates for panel windows. No class has
 * behaviour beyond storing properties. Nested types form trees: readinformationSD holds Versions,
 * a Cartridge list, CommunicationsInfo, Status, LocationRD and NextConfig, and minipcparkings
 * holds programs that each hold Window items. List properties start as null, so whoever fills
 * these objects decides whether a missing collection stays null or becomes empty. Property names
 * use the exact spelling of the data keys, so renaming one changes what a name-based serializer or
 * binder reads or writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZalleBex
{
    /// <summary>
    /// One row of readings stamped with Saved. Each measurement is a nullable decimal whose backing
    /// field starts at null, so a value that is never assigned stays null rather than zero, and
    /// readers must tell null apart from a real 0. Saved is a non-nullable DateTime, so an unset
    /// row reports DateTime.MinValue. Property spellings do not always follow the column named in
    /// the summaries: 'co_gcc' is exposed as CO_GCc and 'DewPoint' as Dew_Point, so any mapping by
    /// name must use the property spelling.
    /// </summary>
    public class Elmentsvalues
        {/// <summary>
         /// Column 'saved' data
        /// </summary>
        public System.DateTime Saved { get; set; }

        /// <summary>
        /// Column 'aqi' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Aqi = null;

        /// <summary>
        /// DebuggerBrowsable(Never) hides each backing field in debugger windows so a value shows
        /// once, under its property. The getters and setters only read and write the field, so
        /// these behave like auto-properties with a null default.
        /// </summary>
        public System.Decimal? AQI { get { return _Aqi; } set { _Aqi = value; } }


        /// <summary>
        /// Column 'battery' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Battery = null;

        public System.Decimal? Battery { get { return _Battery; } set { _Battery = value; } }


        /// <summary>
        /// Column 'charge' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Charge = null;

        public System.Decimal? Charge { get { return _Charge; } set { _Charge = value; } }


        /// <summary>
        /// Column 'co_gc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _CO_gc = null;

        /// <summary>
        /// CO_GC and CO_GCc differ only by the trailing lowercase c and map to the separate columns
        /// co_gc and co_gcc. The same pattern repeats for NO, O3 and SO2, so a typo here silently
        /// swaps two columns.
        /// </summary>
        public System.Decimal? CO_GC { get { return _CO_gc; } set { _CO_gc = value; } }


        /// <summary>
        /// Column 'co_gcc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _CO_gcc = null;

        public System.Decimal? CO_GCc { get { return _CO_gcc; } set { _CO_gcc = value; } }


        /// <summary>
        /// Column 'co2_gcc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _CO2_gcc = null;

        /// <summary>
        /// CO2_GCc and NOx_GCc only exist in the gcc form, with no gc counterpart in this class.
        /// </summary>
        public System.Decimal? CO2_GCc { get { return _CO2_gcc; } set { _CO2_gcc = value; } }


        /// <summary>
        /// Column 'humidity_ext' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Humidity_ext = null;

        /// <summary>
        /// Humidity_ext and Temp_ext are distinct from Temp; only temperature has both a plain and
        /// an _ext column.
        /// </summary>
        public System.Decimal? Humidity_ext { get { return _Humidity_ext; } set { _Humidity_ext = value; } }


        /// <summary>
        /// Column 'laeq' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Laeq = null;

        public System.Decimal? LAeq { get { return _Laeq; } set { _Laeq = value; } }


        /// <summary>
        /// Column 'no_gc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _NO_gc = null;

        public System.Decimal? NO_GC { get { return _NO_gc; } set { _NO_gc = value; } }


        /// <summary>
        /// Column 'no_gcc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _NO_gcc = null;

        public System.Decimal? NO_GCc { get { return _NO_gcc; } set { _NO_gcc = value; } }


        /// <summary>
        /// Column 'no2_gc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _NO2_gc = null;

        public System.Decimal? NO2_GC { get { return _NO2_gc; } set { _NO2_gc = value; } }


        /// <summary>
        /// Column 'nox_gcc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _NOx_gcc = null;

        public System.Decimal? NOx_GCc { get { return _NOx_gcc; } set { _NOx_gcc = value; } }


        /// <summary>
        /// Column 'o3_gc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _O3_gc = null;

        public System.Decimal? O3_GC { get { return _O3_gc; } set { _O3_gc = value; } }


        /// <summary>
        /// Column 'o3_gcc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _O3_gcc = null;

        public System.Decimal? O3_GCc { get { return _O3_gcc; } set { _O3_gcc = value; } }


        /// <summary>
        /// Column 'pm_sfr' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _PM_sfr = null;

        /// <summary>
        /// PM_SFR sits next to the PM1, PM2_5, PM4 and PM10 fractions but is a separate column, not
        /// derived from them.
        /// </summary>
        public System.Decimal? PM_SFR { get { return _PM_sfr; } set { _PM_sfr = value; } }


        /// <summary>
        /// Column 'pm1' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _PM1 = null;

        public System.Decimal? PM1 { get { return _PM1; } set { _PM1 = value; } }


        /// <summary>
        /// Column 'pm10' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _PM10 = null;

        public System.Decimal? PM10 { get { return _PM10; } set { _PM10 = value; } }


        /// <summary>
        /// Column 'pm2_5' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _PM2_5 = null;

        public System.Decimal? PM2_5 { get { return _PM2_5; } set { _PM2_5 = value; } }


        /// <summary>
        /// Column 'pm4' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _PM4 = null;

        public System.Decimal? PM4 { get { return _PM4; } set { _PM4 = value; } }


        /// <summary>
        /// Column 'pressure' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Pressure = null;

        public System.Decimal? Pressure { get { return _Pressure; } set { _Pressure = value; } }


        /// <summary>
        /// Column 'signal' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Signal = null;

        public System.Decimal? Signal { get { return _Signal; } set { _Signal = value; } }


        /// <summary>
        /// Column 'so2_gc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _SO2_gc = null;

        public System.Decimal? SO2_GC { get { return _SO2_gc; } set { _SO2_gc = value; } }


        /// <summary>
        /// Column 'so2_gcc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _SO2_gcc = null;

        public System.Decimal? SO2_GCc { get { return _SO2_gcc; } set { _SO2_gcc = value; } }


        /// <summary>
        /// Column 'temp' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Temp = null;

        public System.Decimal? Temp { get { return _Temp; } set { _Temp = value; } }


        /// <summary>
        /// Column 'temp_ext' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Temp_ext = null;

        public System.Decimal? Temp_ext { get { return _Temp_ext; } set { _Temp_ext = value; } }


        /// <summary>
        /// Column 'tpc' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _TPC = null;

        public System.Decimal? TPC { get { return _TPC; } set { _TPC = value; } }


        /// <summary>
        /// Column 'tsp' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _TSP = null;

        public System.Decimal? TSP { get { return _TSP; } set { _TSP = value; } }

        /// <summary>
        /// Column 'w_speed_avg' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _W_Speed_AVG = null;

        /// <summary>
        /// Average and maximum wind speed are two stored columns; nothing here checks that
        /// W_Speed_MAX is at least W_Speed_AVG.
        /// </summary>
        public System.Decimal? W_Speed_AVG { get { return _W_Speed_AVG; } set { _W_Speed_AVG = value; } }


        /// <summary>
        /// Column 'w_speed_max' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _W_Speed_MAX = null;

        public System.Decimal? W_Speed_MAX { get { return _W_Speed_MAX; } set { _W_Speed_MAX = value; } }

        /// <summary>
        /// Column 'w_vane_avg' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _W_Vane_AVG = null;

        public System.Decimal? W_Vane_AVG { get { return _W_Vane_AVG; } set { _W_Vane_AVG = value; } }

        /// <summary>
        /// Column 'DewPoint' data
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Decimal? _Dew_Point = null;

        /// <summary>
        /// Column name 'DewPoint' has no underscore, unlike the property, so a name-based mapping
        /// must use Dew_Point.
        /// </summary>
        public System.Decimal? Dew_Point { get { return _Dew_Point; } set { _Dew_Point = value; } }



    }

    /// <summary>
    /// Coordinates are kept as strings, so no numeric parsing happens here. Converting them is left
    /// to the reader, and a decimal separator that differs by culture matters at that point.
    /// </summary>
    public class Location
    {
        public string latitude { get; set; }
        public string longitude { get; set; }
    }

    public class Queries
    {
        public string fields { get; set; }
        public string values { get; set; }
    }

    /// <summary>
    /// One entry of a device list. last_connection_ts is typed object, while Status uses long for
    /// the same name, so it accepts whatever value shape the deserializer produces and must be
    /// checked at runtime before converting.
    /// </summary>
    public class listalldevices
    {
        public string serial_number { get; set; }
        public string tag { get; set; }
        public int status { get; set; }
        public object last_connection_ts { get; set; }
        public Location location { get; set; }
    }


    /// <summary>
    /// One cartridge slot, ordered by position. All calibration and expiry dates stay as unparsed
    /// strings, so comparing dates means parsing them first.
    /// </summary>
    public class Cartridge
    {
        public int position { get; set; }
        public string cartridge_serial_number { get; set; }
        public string cartridge_part_number { get; set; }
        public string element_name { get; set; }
        public string factory_cal_date { get; set; }
        public string expiry_date { get; set; }
        public string last_cal_date { get; set; }
        public string cal_conditions { get; set; }
    }

    public class CommunicationsInfo
    {
        public string sim_iccid { get; set; }
        /// <summary>
        /// The @ prefix lets the keyword operator serve as an identifier; reflection and
        /// serializers see the plain name "operator".
        /// </summary>
        public string @operator { get; set; }
        public string network_mode { get; set; }
        public string sim_slot_in_use { get; set; }
    }

    /// <summary>
    /// Extends the latitude and longitude of Location with altitude and description, all strings.
    /// It is kept as its own type so the two location shapes stay independent.
    /// </summary>
    public class LocationRD
    {
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string altitude { get; set; }
        public string description { get; set; }
    }

    /// <summary>
    /// Pending settings as strings. Status carries the current values with different types, so
    /// comparing the two needs a parse.
    /// </summary>
    public class NextConfig
    {
        public string next_sending_period { get; set; }
        public string next_particle_sensor_low_power { get; set; }
        public string next_shutdown_charge_under { get; set; }
    }

    /// <summary>
    /// Root of the per-device detail tree. registration_ts is a long and the nested objects and
    /// cartridges list are null until assigned, so each level needs a null check before
    /// dereferencing.
    /// </summary>
    public class readinformationSD
    {
        public string serial_number { get; set; }
        public string tag { get; set; }
        public long registration_ts { get; set; }
        public int custom_status { get; set; }
        public Versions versions { get; set; }
        public List<Cartridge> cartridges { get; set; }
        public CommunicationsInfo communications_info { get; set; }
        public Status status { get; set; }
        public LocationRD location { get; set; }
        public NextConfig next_config { get; set; }
        public string type { get; set; }
    }

    /// <summary>
    /// Current device state. It mixes text levels (battery_level, rx_signal_level) with numeric
    /// settings. shutdown_charge_under is a double, while NextConfig.next_shutdown_charge_under is
    /// a string, so checking whether a pending value differs from the active one requires parsing
    /// the string side first.
    /// </summary>
    public class Status
    {
        public string battery_level { get; set; }
        public string rx_signal_level { get; set; }
        public long last_connection_ts { get; set; }
        public int time_zone_offset { get; set; }
        public string time_zone_id { get; set; }
        public int sending_period { get; set; }
        public bool heartbeat { get; set; }
        public int heartbeat_alarm_persistence { get; set; }
        public bool particle_sensor_low_power { get; set; }
        public double shutdown_charge_under { get; set; }
    }

    public class Versions
    {
        public string firmware_version { get; set; }
        public string part_number { get; set; }
    }
    /// <summary>
    /// elements is a single string, not a list, so any separation into individual elements is done
    /// by the code that reads it.
    /// </summary>
    public class dispositivos
    {
        public string device_id { get; set; }
        public int status { get; set; }

        public string elements { get; set; }
    }


    /// <summary>
    /// Wraps a list of names under MyArray. The list is null until assigned, so an unfilled
    /// instance and an empty result are distinguishable.
    /// </summary>
    public class listAllelements
    {
        public List<string> MyArray { get; set; }
    }

    /// <summary>
    /// Every threshold and calibration value is a string, including max and min. Comparing them as
    /// text gives wrong order, for example "10" sorts before "9" ordinally, so they must be parsed
    /// before any range check.
    /// </summary>
    public class listAllElementsDetails
    {
        public string serial_number { get; set; }
        public string tag { get; set; }
        public string unit { get; set; }
        public string x0 { get; set; }
        public string x1 { get; set; }
        public string x2 { get; set; }
        public string max { get; set; }
        public string min { get; set; }
        public string persistence { get; set; }
        public string sampling_period { get; set; }
        public string start_time { get; set; }
        public string end_time { get; set; }

    }

    /// <summary>
    /// Latest reading: a double value and a long timestamp ts.
    /// </summary>
    public class LastRead
    {
        public double value { get; set; }
        public long ts { get; set; }
    }

    /// <summary>
    /// Each field pairs with the same-named field of readinformation without the next_ prefix, for
    /// example next_x0 with x0 and next_max with max.
    /// </summary>
    public class NextConfigRI
    {
        public string next_x0 { get; set; }
        public string next_x1 { get; set; }
        public string next_x2 { get; set; }
        public string next_max { get; set; }
        public string next_min { get; set; }
        public string next_persistence { get; set; }
        public string next_sampling_period { get; set; }
        public string next_start_time { get; set; }
        public string next_end_time { get; set; }
    }

    /// <summary>
    /// Holds the same core fields as listAllElementsDetails, adding pending config, technician,
    /// device model data, decimal_places as a string and the last reading. next_config and
    /// last_read are null until assigned.
    /// </summary>
    public class readinformation
    {
        public string tag { get; set; }
        public string unit { get; set; }
        public string x0 { get; set; }
        public string x1 { get; set; }
        public string x2 { get; set; }
        public string max { get; set; }
        public string min { get; set; }
        public string persistence { get; set; }
        public string sampling_period { get; set; }
        public string start_time { get; set; }
        public string end_time { get; set; }
        public NextConfigRI next_config { get; set; }
        public string config_technician { get; set; }
        public string serial_number { get; set; }
        public string model { get; set; }
        public string manufacturer { get; set; }
        public string decimal_places { get; set; }
        public LastRead last_read { get; set; }
    }

    /// <summary>
    /// One chart point per Month. AvgT, MinT and MaxT are doubles while Prec is an int, so
    /// fractional values assigned to Prec must be converted by whoever builds the point.
    /// </summary>
    public class valoresgrafica
    {
        public string Month { get; set; }
        public double AvgT { get; set; }
        public double MinT { get; set; }
        public double MaxT { get; set; }
        public int Prec { get; set; }

    }


    /// <summary>
    /// Parking occupancy row. The Display attributes from DataAnnotations give the labels that UI
    /// helpers show instead of the property names. Id is an int key, separate from the string
    /// IDPARKING.
    /// </summary>
    public class InfoParkings
    {
        public int Id { get; set; }
        [Display(Name = "Id Aparcamiento")]
        public string IDPARKING { get; set; }
        [Display(Name = "Nombre")]
        public string NAME { get; set; }
        public string IDTYPE { get; set; }
        /// <summary>
        /// NUMPLAZAS carries the label for occupied spaces and NUMTOTAL the total. For example, 30
        /// of 120 would be 25 percent, but PORCENTAJE is a string that is set independently, so it
        /// can disagree with the two counts if only they are updated.
        /// </summary>
        [Display(Name = "Ocupadas")]
        public int NUMPLAZAS { get; set; } 
        [Display(Name = "Total ")]
        public int NUMTOTAL { get; set; }
        [Display(Name = "% Ocupadas")]
        public string PORCENTAJE { get; set; }
        /// <summary>
        /// Both timestamps are non-nullable and read as DateTime.MinValue if never set. The label
        /// shown for each comes from its attribute, not from the property name.
        /// </summary>
        [Display(Name = "Leído")]
        public DateTime STATUSTIMESAVED { get; set; }
        [Display(Name = "Actualizado")]
        public DateTime STATUSTIMEREADED { get; set; }
        public string AUX1 { get; set; }
        public string AUX2 { get; set; }

    }


    /// <summary>
    /// Links a head, an owner, a parking and a panel in one row. OrderIndex starts at 1 and Activo
    /// at true, so a freshly created instance is active and first in order unless changed. Alta
    /// stays DateTime.MinValue if not assigned.
    /// </summary>
    public class Kunaksensors
    {
        public int ID { get; set; }

        [Display(Name = "Head")]
        public int HeadID { get; set; }
        public int Owner { get; set; }
        public int Status { get; set; }

        [Display(Name = "Id Parking")]
        public string ParkingId { get; set; }
        [Display(Name = "Nombre parking")]
        public string Nombreparking { get; set; }
        [Display(Name = "Descripción  parking")]
        public string DescripParking { get; set; }


        [Display(Name = "Identitificador panel")]
        public string PanelId { get; set; }
        [Display(Name = "Nombre panel")]
        public string Nombrepanel { get; set; }
        /// <summary>
        /// The label describes an Id and port of a panel or mini PC, yet the value is one string;
        /// splitting it is up to the reader.
        /// </summary>
        [Display(Name = "Id : Port Panel/Mini Pc")]
        public string DescripPanel { get; set; }

        [Display(Name = "Orden")]
        public int OrderIndex { get; set; } = 1;

        [Display(Name = "Activo")]
        public bool Activo { get; set; } = true;
        public DateTime Alta { get; set; }
        public string aux1 { get; set; }
        public string aux2 { get; set; }
        public string aux3 { get; set; }
    }

    /// <summary>
    /// Panel entry with defaults of 448 wide and 256 high. progExecOrder is a string defaulting to
    /// "1", not a number.
    /// </summary>
    public class parkingsenpaneles
    {
        public string IdObjectPanel { get; set; } 
        public string ip { get; set; }
        public int port { get; set; }
        public string name { get; set; }
        public int height { get; set; } = 256;
        public int width { get; set; } = 448;

        public string progExecOrder { get; set; } = "1";
    }

    /// <summary>
    /// Carries only an integer Status.
    /// </summary>
    public class panel
    {
        public int Status { get; set; }
    }

    /// <summary>
    /// Carries only DescripParking, the same property name used in Kunaksensors.
    /// </summary>
    public class IpPort
    {
        public string DescripParking { get; set; }
    }

    /// <summary>
    /// Mini PC target with default port 3021 and a 448 by 256 size, matching parkingsenpaneles.
    /// programs is null until assigned, so code that walks it must handle null.
    /// </summary>
    public class minipcparkings
    {
        public string idObject { get; set; }
        public string name { get; set; }
        public string ip { get; set; }
        public int port { get; set; } = 3021;
        public int width { get; set; } = 448;
        public int height { get; set; } = 256;
        public string programExecOrder { get; set; } = "1";

        public List<program> programs { get; set; }
    }

    /// <summary>
    /// One display program. It defaults to 448 by 332 at origin 0,0, taller than the 256 default of
    /// the panel classes, with a lapseTime of 60. windows starts as null.
    /// </summary>
    public class program
    {
        public int numberProgram { get; set; } = 1;
        public int lapseTime { get; set; } = 60;
        public int width { get; set; } = 448;
        public int height { get; set; } = 332;
        public int x { get; set; } = 0;
        public int y { get; set; } = 0;
        public List<Window> windows { get; set; }
    }

    /// <summary>
    /// One display window. Its property names match the keys in the constantes templates, except
    /// numberProgram, which the templates omit, so a window built from one of them keeps
    /// numberProgram at 0 until it is set.
    /// </summary>
    public class Window
    {
        public int nWindow { get; set; }
        public int numberProgram { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int type { get; set; }
        public string text { get; set; }
        public string path { get; set; }
        public int stayTime { get; set; }
        public int speed { get; set; }
        public int fontSize { get; set; }
        public int color { get; set; }
        public int alignH { get; set; }
        public int alignV { get; set; }
        public int effect { get; set; }
        public int variable { get; set; }
    }

    /// <summary>
    /// Holds the same values as Window, but x, y, type, text and path are named x_reference,
    /// y_reference, windowType, textInfo and imagePath. Copying by property name transfers only the
    /// other twelve, so those five need explicit mapping.
    /// </summary>
    public class recepWindow
    {
        public int nWindow { get; set; }
        public int numberProgram { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int x_reference { get; set; }
        public int y_reference { get; set; }
        public int windowType { get; set; }
        public string textInfo { get; set; }
        public string imagePath { get; set; }
        public int stayTime { get; set; }
        public int speed { get; set; }
        public int fontSize { get; set; }
        public int color { get; set; }
        public int alignH { get; set; }
        public int alignV { get; set; }
        public int effect { get; set; }
        public int variable { get; set; }
    }

    /// <summary>
    /// Six JSON templates for Window, with nWindow 0 to 5. Being const, their text is compiled into
    /// any code that references them, so edits take effect there only after it is rebuilt. In the
    /// row at y 32, window_ spans x 28 to 292 and window spans 316 to 408, each 28 high.
    /// </summary>
    public class constantes
    {
        public const string window_ = "{ \r\n        \"nWindow\":0,\r\n        \"width\":264,\r\n        \"height\":28,\r\n        \"x\":28,\r\n        \"y\":32,           \r\n        \"type\":1,        \r\n        \"text\":\"APARACAMIENTOS\",\r\n        \"path\":\"---\",\r\n        \"stayTime\":10,                     \r\n        \"speed\":100,\r\n        \"fontSize\":5,\r\n        \"color\":3,\r\n        \"alignH\":1,\r\n        \"alignV\":1,\r\n        \"effect\":1,\r\n         \"variable\":0\r\n    }";

        public const string window = "{\r\n        \"nWindow\":1,\r\n        \"width\":92,\r\n        \"height\":28,\r\n        \"x\":316,\r\n        \"y\":32,           \r\n        \"type\":1,        \r\n        \"text\":\"LIBRES\",\r\n        \"path\":\"---\",\r\n        \"stayTime\":10,                     \r\n        \"speed\":100,\r\n        \"fontSize\":5,\r\n        \"color\":3,\r\n        \"alignH\":1,\r\n        \"alignV\":1,\r\n        \"effect\":1,\r\n         \"variable\":0\r\n    }";

        /// <summary>
        /// Bottom row at y 99, 36 high, tiles without gaps: window1 covers 0 to 36, window2 36 to
        /// 316, window3 316 to 408 and window4 408 to 444, within the 448 default width. window1
        /// and window4 use type 2 with a png path, while the text windows use type 1 with path
        /// "---".
        /// </summary>
        public const string window1 = "{ \r\n        \"nWindow\":2,\r\n        \"width\":36,\r\n        \"height\":36,\r\n        \"x\":0,\r\n        \"y\":99,           \r\n        \"type\":2,        \r\n        \"text\":\" ---\",\r\n        \"path\":\"P.png\",\r\n        \"stayTime\":10,                     \r\n        \"speed\":100,\r\n        \"fontSize\":6,\r\n        \"color\":7,\r\n        \"alignH\":1,\r\n        \"alignV\":1,\r\n        \"effect\":1,\r\n         \"variable\":0\r\n    }";

        public const string window2 = "{\r\n        \"nWindow\":3,\r\n        \"width\":280,\r\n        \"height\":36,\r\n        \"x\":36,\r\n        \"y\":99,           \r\n        \"type\":1,        \r\n        \"text\":\"\",\r\n        \"path\":\"---\",\r\n        \"stayTime\":10,                     \r\n        \"speed\":100,\r\n        \"fontSize\":6,\r\n        \"color\":7,\r\n        \"alignH\":0,\r\n        \"alignV\":1,\r\n        \"effect\":1,\r\n         \"variable\":0\r\n    }";

        /// <summary>
        /// window3 is the only template with variable 1. It also differs in fontSize 2, color 1 and
        /// effect 0, while sharing the x and width of window in the top row.
        /// </summary>
        public const string window3 = " {\r\n        \"nWindow\":4,\r\n        \"width\":92,\r\n        \"height\":36,\r\n        \"x\":316,\r\n        \"y\":99,           \r\n        \"type\":1,        \r\n        \"text\":\"\",\r\n        \"path\":\"---\",\r\n        \"stayTime\":10,                     \r\n        \"speed\":100,\r\n        \"fontSize\":2,\r\n        \"color\":1,\r\n        \"alignH\":1,\r\n        \"alignV\":1,\r\n        \"effect\":0,\r\n         \"variable\":1\r\n            }";

        public const string window4 = " {\r\n          \"nWindow\":5,\r\n        \"width\":36,\r\n        \"height\":36,\r\n        \"x\":408,\r\n        \"y\":99,           \r\n        \"type\":2,        \r\n        \"text\":\"---\",\r\n        \"path\":\"flecha_izquierda.png\",\r\n        \"stayTime\":10,                     \r\n        \"speed\":100,\r\n        \"fontSize\":6,\r\n        \"color\":7,\r\n        \"alignH\":1,\r\n        \"alignV\":1,\r\n        \"effect\":1,\r\n         \"variable\":0\r\n            }";
    }


}
