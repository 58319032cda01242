namespace ZalleBex.DbUtils
{
    /// <summary>
    /// One profile of CLOUDTIMEAEOS: its PROFILEID and PROFILEDESCRIPTION.
    /// </summary>
    public class PresenceProfiles
    {
        public long ProfileId { get; set; }
        public string ProfileDescription { get; set; }

        public PresenceProfiles()
        {

        }
    }

    class ConsoleAppDatabase
    {
        public ConsoleAppDatabase()
        {
        }
    }

}
