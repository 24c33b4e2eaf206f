/*
 * Wraps each admin-utility command used by the tool as a typed call and assembles the per-cluster
 * tree that is written to JSON. Every method builds a command line, quoting each identifier with
 * Quote, and hands it to the Tools helpers, which run the utility and map its output onto model
 * objects. Overloads without an endpoint use the configured or default server address and utility
 * path; overloads taking ip, racpath and port use exactly those values. GetFullData calls the list
 * methods and links their results in memory by matching identifiers.
 */
using ZabbixAsistantDB.Model.Full;
using static ZabbixAsistant.Tools;

namespace ZabbixAsistant
{
    public class Operations
    {
        /// <summary>
        /// Default port for the overloads that take an explicit endpoint and for the Tools helpers.
        /// </summary>
        internal const int CPort = 1545;
        /// <summary>
        /// Makes one utility call for the cluster list, then six more per cluster (infobases,
        /// sessions, locks, connections, servers, processes), so run time grows with the number of
        /// clusters. Each cluster gets its infobases and servers appended, and the same cluster
        /// list is returned.
        /// </summary>
        public List<Cluster_Single> GetFullData()
        {
            List<Cluster_Single> result = Cluster_List_Get();
            result.ForEach(C => {

                List<Infobase_Summary> Infobases = Infobase_List_Get(C.Cluster);
                List<Session_Single> Sessions = Session_List_Get(C.Cluster);
                List<Lock_Single> Locks = Lock_List_Get(C.Cluster);
                List<Connection_Single> Connections = Connection_List_Get(C.Cluster);

                // Sessions are attached to the infobase whose Infobase identifier they carry; a
                // session matching no infobase is attached to none here.
                Infobases.ForEach(B =>
                {
                    B.Sessions.AddRange(Sessions.Where(S => S.Infobase == B.Infobase));
                });

                // Must run after sessions are attached: locks are found through each infobase's
                // sessions, so a lock whose Session matches no attached session is left out of the
                // tree.
                Infobases.ForEach(B =>
                {
                    B.Sessions.ForEach(S =>
                    {
                        B.Locks.AddRange(Locks.Where(L => L.Session == S.Session));
                    });
                });

                Infobases.ForEach(B =>
                {
                    // Inside this lambda C is the connection, shadowing the cluster variable of
                    // the outer lambda.
                    B.Connections.AddRange(Connections.Where(C => C.Infobase == B.Infobase));
                });

                C.Infobases.AddRange(Infobases);

                List<Server_Single> Servers = Server_List_Get(C.Cluster);
                List<Process_Single> RpHosts = Process_List_Get(C.Cluster);

                // The same session and connection objects are added to both an infobase and a
                // process, so each can appear twice in the serialized output.
                RpHosts.ForEach(R =>
                {
                    R.Sessions.AddRange(Sessions.Where(S => S.Process == R.Process));
                });

                RpHosts.ForEach(R =>
                {
                    R.ConnectionList.AddRange(Connections.Where(C => C.Process == R.Process));
                });

                // Processes are grouped under the server whose Agent_host equals the process Host,
                // using an exact, case-sensitive string comparison.
                Servers.ForEach(S =>
                {
                    S.Processes.AddRange(RpHosts.Where(H => H.Host == S.Agent_host));
                });

                C.Servers.AddRange(Servers);

            });
            return result;

        }


        /// <summary>
        /// With no arguments the clusters come from the configured server address, or localhost on
        /// the default port.
        /// </summary>
        public List<Cluster_Single> Cluster_List_Get() => GetClassListFromRAC<Cluster_Single>("cluster list");
        public List<Cluster_Single> Cluster_List_Get(string ip, string racpath, int port = CPort) => GetClassListFromRAC<Cluster_Single>("cluster list", ip, racpath, port);

        /// <summary>
        /// Single-item getters return the first parsed record, or the type's default when the
        /// utility prints nothing.
        /// </summary>
        public Cluster_Single Cluster_Get(string clusterid) => GetClassFromRAC<Cluster_Single>("cluster info --cluster=" + Quote(clusterid));
        public Cluster_Single Cluster_Get(string clusterid, string ip, string racpath, int port = CPort) => GetClassFromRAC<Cluster_Single>("cluster info --cluster=" + Quote(clusterid), ip, racpath, port);


        /// <summary>
        /// The summary list yields Infobase_Summary records, which carry the Sessions, Locks and
        /// Connections lists that GetFullData fills.
        /// </summary>
        public List<Infobase_Summary> Infobase_List_Get(string clusterid) => GetClassListFromRAC<Infobase_Summary>("infobase --cluster=" + Quote(clusterid) + " summary list");
        public List<Infobase_Summary> Infobase_List_Get(string clusterid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Infobase_Summary>("infobase --cluster=" + Quote(clusterid) + " summary list", ip, racpath, port);

        public Infobase_Single Infobase_Get(string clusterid, string baseid) => GetClassFromRAC<Infobase_Single>("infobase --cluster=" + Quote(clusterid) + " info --infobase=" + Quote(baseid));
        public Infobase_Single Infobase_Get(string clusterid, string baseid, string ip, string racpath, int port = CPort) => GetClassFromRAC<Infobase_Single>("infobase --cluster=" + Quote(clusterid) + " info --infobase=" + Quote(baseid), ip, racpath, port);
        /// <summary>
        /// Passes the infobase user name and password as options, each quoted like the identifiers.
        /// </summary>
        public Infobase_Single Infobase_Get(string clusterid, string baseid, string login, string password) => GetClassFromRAC<Infobase_Single>($"infobase --cluster={Quote(clusterid)} info --infobase={Quote(baseid)} --infobase-user={Quote(login)} --infobase-pwd={Quote(password)}");
        public Infobase_Single Infobase_Get(string clusterid, string baseid, string login, string password, string ip, string racpath, int port = CPort) => GetClassFromRAC<Infobase_Single>($"infobase --cluster={Quote(clusterid)} info --infobase={Quote(baseid)} --infobase-user={Quote(login)} --infobase-pwd={Quote(password)}", ip, racpath, port);


        /// <summary>
        /// Server records supply Agent_host, which GetFullData uses to group processes.
        /// </summary>
        public List<Server_Single> Server_List_Get(string clusterid) => GetClassListFromRAC<Server_Single>("server list --cluster=" + Quote(clusterid));
        public List<Server_Single> Server_List_Get(string clusterid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Server_Single>("server list --cluster=" + Quote(clusterid), ip, racpath, port);

        public Server_Single Server_Get(string clusterid, string serverid) => GetClassFromRAC<Server_Single>("server info --cluster=" + Quote(clusterid) + " --server=" + Quote(serverid));
        public Server_Single Server_Get(string clusterid, string serverid, string ip, string racpath, int port = CPort) => GetClassFromRAC<Server_Single>("server info --cluster=" + Quote(clusterid) + " --server=" + Quote(serverid), ip, racpath, port);


        /// <summary>
        /// Process records supply the Process and Host values used to link sessions, connections
        /// and servers.
        /// </summary>
        public List<Process_Single> Process_List_Get(string clusterid) => GetClassListFromRAC<Process_Single>("process list --cluster=" + Quote(clusterid));
        public List<Process_Single> Process_List_Get(string clusterid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Process_Single>("process list --cluster=" + Quote(clusterid), ip, racpath, port);

        public Process_Single Process_Get(string clusterid, string processid) => GetClassFromRAC<Process_Single>("process info --cluster=" + Quote(clusterid) + " --process=" + Quote(processid));
        public Process_Single Process_Get(string clusterid, string processid, string ip, string racpath, int port = CPort) => GetClassFromRAC<Process_Single>("process info --cluster=" + Quote(clusterid) + " --process=" + Quote(processid), ip, racpath, port);

        /// <summary>
        /// The --licenses option makes the output map onto Process_Single_License instead of
        /// Process_Single.
        /// </summary>
        public Process_Single_License Process_License_Get(string clusterid, string processid) => GetClassFromRAC<Process_Single_License>($"process info --cluster={Quote(clusterid)} --process={Quote(processid)} --licenses");
        public Process_Single_License Process_License_Get(string clusterid, string processid, string ip, string racpath, int port = CPort) => GetClassFromRAC<Process_Single_License>($"process info --cluster={Quote(clusterid)} --process={Quote(processid)} --licenses", ip, racpath, port);


        /// <summary>
        /// Connection records are linked by their Infobase and Process identifiers.
        /// </summary>
        public List<Connection_Single> Connection_List_Get(string clusterid) => GetClassListFromRAC<Connection_Single>("connection list --cluster=" + Quote(clusterid));
        public List<Connection_Single> Connection_List_Get(string clusterid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Connection_Single>("connection list --cluster=" + Quote(clusterid), ip, racpath, port);

        public Connection_Single Connection_Get(string clusterid, string connectionid) => GetClassFromRAC<Connection_Single>("connection info --cluster=" + Quote(clusterid) + " --connection=" + Quote(connectionid));
        public Connection_Single Connection_Get(string clusterid, string connectionid, string ip, string racpath, int port = CPort) => GetClassFromRAC<Connection_Single>("connection info --cluster=" + Quote(clusterid) + " --connection=" + Quote(connectionid), ip, racpath, port);


        /// <summary>
        /// Session records are linked by their Infobase and Process identifiers and supply the
        /// Session value that locks refer to.
        /// </summary>
        public List<Session_Single> Session_List_Get(string clusterid) => GetClassListFromRAC<Session_Single>("session list --cluster=" + Quote(clusterid));
        public List<Session_Single> Session_List_Get(string clusterid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Session_Single>("session list --cluster=" + Quote(clusterid), ip, racpath, port);

        public Session_Single Session_Get(string clusterid, string sessionid) => GetClassFromRAC<Session_Single>("session info --cluster=" + Quote(clusterid) + " --session=" + Quote(sessionid));
        public Session_Single Session_Get(string clusterid, string sessionid, string ip, string racpath, int port = CPort) => GetClassFromRAC<Session_Single>("session info --cluster=" + Quote(clusterid) + " --session=" + Quote(sessionid), ip, racpath, port);

        public Session_Single_License Session_License_Get(string clusterid, string sessionid) => GetClassFromRAC<Session_Single_License>($"session info --cluster={Quote(clusterid)} --session={Quote(sessionid)} --licenses");
        public Session_Single_License Session_License_Get(string clusterid, string sessionid, string ip, string racpath, int port = CPort) => GetClassFromRAC<Session_Single_License>($"session info --cluster={Quote(clusterid)} --session={Quote(sessionid)} --licenses", ip, racpath, port);


        /// <summary>
        /// Lists every lock in the cluster; GetFullData uses this overload and attaches locks by
        /// their Session value.
        /// </summary>
        public List<Lock_Single> Lock_List_Get(string clusterid) => GetClassListFromRAC<Lock_Single>("lock list --cluster=" + Quote(clusterid));
        public List<Lock_Single> Lock_List_Get(string clusterid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Lock_Single>("lock list --cluster=" + Quote(clusterid), ip, racpath, port);

        /// <summary>
        /// Filters by connection, session and infobase together; all three options are always
        /// passed, so a null identifier becomes an empty quoted argument.
        /// </summary>
        public List<Lock_Single> Lock_List_Get(string clusterid, string connectionid, string sessionid, string infobaseid) => GetClassListFromRAC<Lock_Single>($"lock list --cluster={Quote(clusterid)} --connection={Quote(connectionid)} --session={Quote(sessionid)} --infobase={Quote(infobaseid)}");
        public List<Lock_Single> Lock_List_Get(string clusterid, string connectionid, string sessionid, string infobaseid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Lock_Single>($"lock list --cluster={Quote(clusterid)} --connection={Quote(connectionid)} --session={Quote(sessionid)} --infobase={Quote(infobaseid)}", ip, racpath, port);


        /// <summary>
        /// Narrows the list to one connection; the by-session and by-infobase variants below differ
        /// only in the filter option.
        /// </summary>
        public List<Lock_Single> Lock_List_Get_ByConnection(string clusterid, string connectionid) => GetClassListFromRAC<Lock_Single>("lock list --cluster=" + Quote(clusterid) + "  --connection=" + Quote(connectionid));
        public List<Lock_Single> Lock_List_Get_ByConnection(string clusterid, string connectionid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Lock_Single>("lock list --cluster=" + Quote(clusterid) + "  --connection=" + Quote(connectionid), ip, racpath, port);


        public List<Lock_Single> Lock_List_Get_BySession(string clusterid, string sessionid) => GetClassListFromRAC<Lock_Single>("lock list --cluster=" + Quote(clusterid) + " --session=" + Quote(sessionid));
        public List<Lock_Single> Lock_List_Get_BySession(string clusterid, string sessionid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Lock_Single>("lock list --cluster=" + Quote(clusterid) + " --session=" + Quote(sessionid), ip, racpath, port);


        public List<Lock_Single> Lock_List_Get_ByBase(string clusterid, string infobaseid) => GetClassListFromRAC<Lock_Single>("lock list --cluster=" + Quote(clusterid) + " --infobase=" + Quote(infobaseid));
        public List<Lock_Single> Lock_List_Get_ByBase(string clusterid, string infobaseid, string ip, string racpath, int port = CPort) => GetClassListFromRAC<Lock_Single>("lock list --cluster=" + Quote(clusterid) + " --infobase=" + Quote(infobaseid), ip, racpath, port);
    }
}
