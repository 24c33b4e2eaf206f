/*
 * Short view of one infobase that gathers its locks, connections and sessions. The three lists
 * start empty, so items can be appended directly.
 */
#nullable disable

namespace ZabbixAsistantDB.Model.Full
{
    public class Infobase_Summary
    {
        public string Infobase { get; set; }
        public string Name { get; set; }
        public string Descr { get; set; }

        public List<Lock_Single> Locks = new List<Lock_Single>();
        public List<Connection_Single> Connections = new List<Connection_Single>();
        public List<Session_Single> Sessions = new List<Session_Single>();
    }
}
