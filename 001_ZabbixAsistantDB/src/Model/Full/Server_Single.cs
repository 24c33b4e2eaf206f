/*
 * One working server of the cluster, with its agent address, port range, limits for infobases,
 * memory and connections, and the worker processes it runs. ServerZAB copies only Server,
 * Agent_host and Name from it.
 */
#nullable disable

using System.Collections.Generic;

namespace ZabbixAsistantDB.Model.Full
{
    public class Server_Single
    {
        public string Server { get; set; }
        public string Agent_host { get; set; }
        public int? Agent_port { get; set; }
        public string Port_range { get; set; }
        public string Name { get; set; }
        public string Using { get; set; }
        public bool? Dedicate_managers { get; set; }
        public int? Infobases_limit { get; set; }
        public int? Memory_limit { get; set; }
        public int? Connections_limit { get; set; }
        /// <summary>
        /// These memory limits are doubles, while Memory_limit above is an int.
        /// </summary>
        public double? Safe_working_processes_memory_limit { get; set; }
        public double? Safe_call_memory_limit { get; set; }
        public int? Cluster_port { get; set; }
        public double? Critical_total_memory { get; set; }
        public double? Temporary_allowed_total_memory { get; set; }
        public double? Temporary_allowed_total_memory_time_limit { get; set; }
        public string Service_principal_name { get; set; }

        /// <summary>
        /// Processes starts empty. Each process then carries its own session and connection lists,
        /// so this list forms the server's branch of the cluster tree.
        /// </summary>
        public List<Process_Single> Processes = new List<Process_Single>();
    }
}
