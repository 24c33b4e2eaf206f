/*
 * One worker process of a server: where it runs, its load and memory figures, its average call
 * times, and the sessions and connections it serves. Numeric values are nullable, so a value that
 * is not set stays null rather than zero.
 */
namespace ZabbixAsistantDB.Model.Full
{
    public class Process_Single
    {
        public string Process { get; set; }
        public string Host { get; set; }
        public int? Port { get; set; }
        public int? Pid { get; set; }
        public bool? Is_enable { get; set; }
        public bool? Running { get; set; }
        public DateTime? Started_at { get; set; }
        public string Use { get; set; }      
        public int? Available_perfomance { get; set; }
        public int? Capacity { get; set; }
        /// <summary>
        /// Connections holds only a count. The connection records themselves are kept in
        /// ConnectionList.
        /// </summary>
        public int? Connections { get; set; }
        public long? Memory_size { get; set; }
        public int? Memory_excess_time { get; set; }
        public int? Selection_size { get; set; }
        public double? Avg_call_time { get; set; }
        public double? Avg_db_call_time { get; set; }
        public double? Avg_lock_call_time { get; set; }
        public double? Avg_server_call_time { get; set; }
        public double? Avg_threads { get; set; }
        public bool? Reserve { get; set; }

        /// <summary>
        /// Both lists start empty, so code that files sessions and connections under this process
        /// can add to them without creating the lists first.
        /// </summary>
        public List<Session_Single> Sessions = new List<Session_Single>();//[INFO] Сессии данного процесса
        public List<Connection_Single> ConnectionList = new List<Connection_Single>();//[INFO] Соединения данного процесса
    }
}
