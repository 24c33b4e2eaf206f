/*
 * Licence used by one session, identified by the session, user, host and application, with the
 * same licence fields as a process licence. Nullable analysis is off, so string values that are
 * never set stay null.
 */
#nullable disable

namespace ZabbixAsistantDB.Model.Full
{
    public class Session_Single_License
    {
        public string Session { get; set; }
        public string User_name { get; set; }
        public string Host { get; set; }
        public string App_id { get; set; }
        public string Full_name { get; set; }
        public string Series { get; set; }
        public bool? Issued_by_server { get; set; }
        public string License_type { get; set; }
        public bool? Net { get; set; }
        /// <summary>
        /// Max_users_all and Max_users_cur are nullable counts, so null stays distinct from zero.
        /// </summary>
        public int? Max_users_all { get; set; }
        public int? Max_users_cur { get; set; }
        public string Rmngr_address { get; set; }
        public int? Rmngr_port { get; set; }
        public int? Rmngr_pid { get; set; }
        public string Short_presentation { get; set; }
        public string Full_presentation { get; set; }
    }
}
