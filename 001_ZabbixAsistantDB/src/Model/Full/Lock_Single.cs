/*
 * One lock in an infobase, tied to its connection and session by string identifiers.
 */
#nullable disable

namespace ZabbixAsistantDB.Model.Full
{
    public class Lock_Single
    {
        public string Connection { get; set; }
        public string Session { get; set; }
        public string Object { get; set; }
        public string Locked { get; set; }
        public string Descr { get; set; }
    }
}
