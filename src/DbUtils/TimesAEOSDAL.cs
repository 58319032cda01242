namespace ZalleBex.DbUtils
{
    /// <summary>
    /// Carries no members.
    /// </summary>
    public class PresenceProfiles
    {
        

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
