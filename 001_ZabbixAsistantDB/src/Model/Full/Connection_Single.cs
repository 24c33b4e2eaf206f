/*
 * Describes one client connection to an infobase. Its process and session are named by string
 * identifiers and a number, not by object references.
 */
#nullable disable

namespace ZabbixAsistantDB.Model.Full
{
    public class Connection_Single
    {
        public string Connection { get; set; }
        public string Conn_id { get; set; }
        public string Host { get; set; }
        public string Process { get; set; }
        public string Infobase { get; set; }
        public DateTime? Connected_at { get; set; }
        public int? Session_number { get; set; }
        public int? Blocked_by_ls { get; set; }

        /// <summary>
        /// Application starts empty rather than null, unlike the other strings here.
        /// </summary>
        public string Application { get; set; } = String.Empty;
    }
}
