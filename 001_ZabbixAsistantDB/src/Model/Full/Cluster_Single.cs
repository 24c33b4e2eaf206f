/*
 * Holds one cluster's settings together with its infobase summaries and its servers, so a whole
 * cluster tree hangs from one object. Nullable analysis is off, so string values that are never
 * set stay null.
 */
#nullable disable

using System.Collections.Generic;

namespace ZabbixAsistantDB.Model.Full
{
    public class Cluster_Single
    {
        public string Host { get; set; }
        public int? Port { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Cluster starts empty rather than null, unlike Host and Name.
        /// </summary>
        public string Cluster { get; set; } = String.Empty;

        public int Expiration_timeout { get; set; }
        public int Lifetime_limit { get; set; }
        public long Max_memory_size { get; set; }
        public int Max_memory_time_limit { get; set; }
        public int Security_level { get; set; }
        public int Session_fault_tolerance_level { get; set; }
        public string Load_balancing_mode { get; set; }
        public int Errors_count_threshold { get; set; }
        public int Kill_problem_processes { get; set; }
        public int Kill_by_memory_with_dump { get; set; }

        /// <summary>
        /// Infobases and Servers are public fields, not properties. They start as empty lists, so
        /// callers can append to them without a null check.
        /// </summary>
        public List<Infobase_Summary> Infobases = new List<Infobase_Summary>();
        public List<Server_Single> Servers = new List<Server_Single>();
    }
}
