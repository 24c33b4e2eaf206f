/*
 * Copies the Server, Agent_host and Name fields of a full server record into a compact object for
 * the monitoring system. All other server fields are left behind.
 */
using ZabbixAsistantDB.Model.Full;

namespace ZabbixAsistantDB.Model.Monitoring;

public class ServerZAB
{
    public ServerZAB(Server_Single InputServer)
    {
        Server = InputServer.Server;
        Agent_host = InputServer.Agent_host;
        Name = InputServer.Name;
    }

    public string Server { get; set; }
    public string Agent_host { get; set; }
    public string Name { get; set; }
}
