/*
 * One user session with its infobase, connection and process, its start and activity times, and
 * its hibernation settings. It also records traffic, calls, durations, memory, reads, writes and
 * CPU time. Most figures come in sets of current, last five minutes and total, so activity can be
 * read at three time scales. Nullable analysis is off here.
 */
#nullable disable

namespace ZabbixAsistantDB.Model.Full
{
    public class Session_Single
    {
        public string Session { get; set; }
        public string Session_id { get; set; }
        public string Infobase { get; set; }
        public string Connection { get; set; }
        public string Process { get; set; }
        public string Host { get; set; }
        /// <summary>
        /// User_name and App_id start empty rather than null, unlike the other strings. Grouping or
        /// comparing on them therefore meets an empty string, not null, when the value is not set.
        /// </summary>
        public string User_name { get; set; } = String.Empty;
        public string Locale { get; set; }        
        public string App_id { get; set; } = String.Empty;
        public DateTime? Started_at { get; set; }
        public DateTime? Last_active_at { get; set; }
        public bool? Hibernate { get; set; }
        public int? Passive_session_hibernate_time { get; set; }
        public int? Hibernate_session_terminate_time { get; set; }
        public int? Blocked_by_dbms { get; set; }
        public int? Blocked_by_ls { get; set; }
        /// <summary>
        /// Byte, memory, read and write counters are long, which holds totals above the int limit
        /// of about 2.1 billion. Calls and durations are int.
        /// </summary>
        public long? Bytes_all { get; set; }
        public long? Bytes_last_5min { get; set; }
        public int? Calls_all { get; set; }
        public int? Calls_last_5min { get; set; }
        public long? Dbms_bytes_all { get; set; }
        public long? Dbms_bytes_last_5min { get; set; }
        public string Db_proc_info { get; set; }
        public string Db_proc_took { get; set; }
        public string Db_proc_took_at { get; set; }
        public int? Duration_all { get; set; }
        public int? Duration_all_dbms { get; set; }
        public int? Duration_current { get; set; }
        public int? Duration_current_dbms { get; set; }
        public int? Duration_last_5min { get; set; }
        public int? Duration_last_5min_dbms { get; set; }
        public long? Memory_current { get; set; }
        public long? Memory_last_5min { get; set; }
        public long? Memory_total { get; set; }
        public long? Read_current { get; set; }
        public long? Read_last_5min { get; set; }
        public long? Read_total { get; set; }
        public long? Write_current { get; set; }
        public long? Write_last_5min { get; set; }
        public long? Write_total { get; set; }
        public int? Duration_current_service { get; set; }
        public int? Duration_last_5min_service { get; set; }
        public int? Duration_all_service { get; set; }
        public string Current_service_name { get; set; }
        /// <summary>
        /// CPU times are doubles, unlike the integer durations above.
        /// </summary>
        public double? Cpu_time_current { get; set; }
        public double? Cpu_time_last_5min { get; set; }
        public double? Cpu_time_total { get; set; }
        public string Data_separation { get; set; }
        public string Client_ip { get; set; }
    }
}
