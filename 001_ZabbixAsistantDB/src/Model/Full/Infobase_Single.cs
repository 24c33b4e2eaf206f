/*
 * Full settings of one infobase: its database server, database name and user, security profiles,
 * and the window in which sessions and scheduled jobs are denied. Nearly every value type is
 * nullable, so a value that is not set stays null instead of becoming zero or false.
 */
#nullable disable

namespace ZabbixAsistantDB.Model.Full
{
    public class Infobase_Single
    {
        public string Infobase { get; set; }
        public string Name { get; set; }
        public string Dbms { get; set; }
        public string Db_server { get; set; }
        public string Db_name { get; set; }
        public string Db_user { get; set; }
        public int? Security_level { get; set; }
        public bool? License_distribution { get; set; }
        public bool? Scheduled_jobs_deny { get; set; }
        public bool? Sessions_deny { get; set; }
        /// <summary>
        /// Denied_from and Denied_to bound the denial period, and either one may be null on its
        /// own.
        /// </summary>
        public DateTime? Denied_from { get; set; }
        public DateTime? Denied_to { get; set; }
        public string Denied_message { get; set; }
        public string Denied_parameter { get; set; }
        public string Permission_code { get; set; }
        public bool? External_session_manager_required { get; set; }
        public string External_session_manager_connection_string { get; set; }
        public string Security_profile_name { get; set; }
        public string Safe_mode_security_profile_name { get; set; }
        public bool? Reserve_working_processes { get; set; }
        public string Descr { get; set; }
    }
}
