/*
 * Builds a cluster snapshot through Operations and serializes it with Newtonsoft.Json into a file
 * in the working directory, picking the full or the reduced layout from the configured mode. Any
 * exception is logged rather than rethrown, so a failed scheduled run does not stop later runs.
 */
using Newtonsoft.Json;
using NLog;
using System.Linq;
using static ZabbixAsistantDB.DbTools;
using ZabbixAsistantDB.Model.Full;
using ZabbixAsistantDB.Model.Monitoring;

namespace ZabbixAsistant
{
    public static class JsonCreater
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public static void Entry()
        {
            try
            {
                int Mode = Setting.Mode;
                if (Mode == 1)
                {
                    CreateZabbixJsonFile();
                }
                else
                {
                    CreateFullJsonFile();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        public static void CreateFullJsonFile()
        {
            Operations operations = new Operations();
            string serializedresult = JsonConvert.SerializeObject(operations.GetFullData());
            if (serializedresult != null)
            {
                File.WriteAllText("Full1C.json", serializedresult);
            }
        }
        public static void CreateZabbixJsonFile()
        {
            Operations operations = new();
            // Only the first cluster reported goes into the reduced file; with no cluster, no file
            // is written.
            Cluster_Single? cluster = operations.GetFullData().FirstOrDefault();
            if (cluster != null)
            {
                var result = JsonConvert.SerializeObject(new ClusterZAB(cluster));
                File.WriteAllText("Zab1C.json", result);
            }
        }
    }
}
