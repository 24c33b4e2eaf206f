/*
 * Licence held by one worker process. The process is named by Process, Host, Port and Pid, and the
 * licence by its series, type, user limits and text forms.
 */
namespace ZabbixAsistantDB.Model.Full
{
    public class Process_Single_License
    {
        public string Process { get; set; }
        public string Host { get; set; }
        public int? Port { get; set; }
        public int? Pid { get; set; }
        public string Full_name { get; set; }
        public string Series { get; set; }
        public bool? Issued_by_server { get; set; }
        public string License_type { get; set; }
        public bool? Net { get; set; }
        public int? Max_users_all { get; set; }
        public int? Max_users_cur { get; set; }
        /// <summary>
        /// The Rmngr fields give an address, a port and a process id that are separate from this
        /// process's own Host, Port and Pid.
        /// </summary>
        public string Rmngr_address { get; set; }
        public int? Rmngr_port { get; set; }
        public int? Rmngr_pid { get; set; }
        public string Short_presentation { get; set; }
        public string Full_presentation { get; set; }
    }
}
