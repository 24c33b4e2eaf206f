/*
 * Flattens one cluster snapshot for monitoring: information bases, servers and worker processes
 * each become their monitoring counterparts, and then every process's sessions are ranked into
 * PerfCounters. The ranking step looks up each session's process and information base in the lists
 * built just before, so the constructor's order matters. For each process and each counter kind,
 * only sessions with a positive value are kept, largest first, up to Settings.Counters of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZabbixAsistant.Model;
using ZabbixAsistantDB;
using ZabbixAsistantDB.Model.Full;

namespace ZabbixAsistantDB.Model.Monitoring
{
    public class ClusterZAB
    {
        /// <summary>
        /// Конструктор преобразую класс в класс для Zabbiks
        /// </summary>
        /// <param name="InputCluster"></param>
        public ClusterZAB(Cluster_Single InputCluster)
        {
            // Infobases and Processes must be filled before PerfCountersFill runs, because
            // CreatePerfLog finds Pid and database name in them.
            InputCluster.Infobases.ForEach(B => Infobases.Add(new InfobaseZAB(B)));
            InputCluster.Servers.ForEach(S => Servers.Add(new ServerZAB(S)));
            // Servers whose Processes is null add no processes here and no counters below.
            InputCluster.Servers.ForEach(S => S.Processes?.ForEach(P => Processes.Add(new ProcessZAB(P))));
            InputCluster.Servers.ForEach(S => S.Processes?.ForEach(P => PerfCountersFill(P)));
            Name = InputCluster.Name;
            Cluster = InputCluster.Cluster;
            Host = InputCluster.Host;
            Max_memory_size = InputCluster.Max_memory_size;
            Kill_by_memory_with_dump = InputCluster.Kill_by_memory_with_dump;
        }
        /// <summary>
        /// Польностью создаем объект PerfCounter
        /// </summary>
        /// <param name="InputProcess"></param>
        private void PerfCountersFill(Process_Single InputProcess)
        {
            // Read once per process from the cached settings; the first read may insert a default
            // settings row.
            int Limit = DbTools.Setting.Counters;
            // Example with Limit 2 and calls of 10, 0, 7 and 4: zero is dropped, the order is 10,
            // 7, 4, and the sessions with 10 and 7 become counters ranked 1 and 2.
            PerfCounters.AddRange(
                InputProcess.Sessions.Where(C => 0 < C.Calls_last_5min).OrderByDescending(D => D.Calls_last_5min).Take(Limit).Select(S => CreatePerfLog(S, PerfCounterZAB.Counter.BDCalls5Min))
                );
            PerfCounters.AddRange(
                InputProcess.Sessions.Where(C => 0 < C.Cpu_time_last_5min).OrderByDescending(D => D.Cpu_time_last_5min).Take(Limit).Select(S => CreatePerfLog(S, PerfCounterZAB.Counter.CPU5min))
                );
            PerfCounters.AddRange(
                InputProcess.Sessions.Where(C => 0 < C.Memory_last_5min).OrderByDescending(D => D.Memory_last_5min).Take(Limit).Select(S => CreatePerfLog(S, PerfCounterZAB.Counter.Memory5min))
                );
            PerfCounters.AddRange(
                 InputProcess.Sessions.Where(C => 0 < C.Read_last_5min).OrderByDescending(D => D.Read_last_5min).Take(Limit).Select(S => CreatePerfLog(S, PerfCounterZAB.Counter.ReadFromDisk5min))
                );
            PerfCounters.AddRange(
                 InputProcess.Sessions.Where(C => 0 < C.Write_last_5min).OrderByDescending(D => D.Write_last_5min).Take(Limit).Select(S => CreatePerfLog(S, PerfCounterZAB.Counter.WriteToDisk5min))
                );
            // Each block repeats the same filter, sort and cut for one measure, and the order of
            // the blocks is the order in which the counters appear in PerfCounters.
            PerfCounters.AddRange(
                 InputProcess.Sessions.Where(C => 0 < C.Duration_last_5min_dbms).OrderByDescending(D => D.Duration_last_5min_dbms).Take(Limit).Select(S => CreatePerfLog(S, PerfCounterZAB.Counter.BDDurationCall5min))
                );
        }
        private PerfCounterZAB CreatePerfLog(Session_Single session, PerfCounterZAB.Counter type)
        {
            var counter = new PerfCounterZAB(type) { App_id = session.App_id, UserName = session.User_name };
            // Matched by Process across all servers; a session whose process is not in Processes
            // gets a null Pid.
            counter.Pid = Processes.FirstOrDefault(P => P.Process == session.Process)?.Pid;
            // Null when the session's information base is not among Infobases.
            counter.DatabaseName = Infobases.Where(B => B.Infobase == session.Infobase).FirstOrDefault()?.Name;
            // Rank within one counter kind and one Pid: the counters already added for that pair
            // plus one, so it depends on the sorted order in which PerfCountersFill appends them.
            // Counters with a null Pid share one numbering.
            counter.Top = PerfCounters.Where(C => (C.CounterName == type.ToString() & C.Pid == counter.Pid)).Count() + 1;
            // Data takes the measure matching the counter kind; kinds with no branch keep the
            // default 0.
            if (type == PerfCounterZAB.Counter.CPU5min)
                counter.Data = Convert.ToInt64(session.Cpu_time_last_5min);
            else if (type == PerfCounterZAB.Counter.Memory5min)
                counter.Data = Convert.ToInt64(session.Memory_last_5min);
            else if (type == PerfCounterZAB.Counter.BDDurationCall5min)
                counter.Data = Convert.ToInt64(session.Duration_last_5min_dbms);
            else if (type == PerfCounterZAB.Counter.WriteToDisk5min)
                counter.Data = Convert.ToInt64(session.Write_last_5min);
            else if (type == PerfCounterZAB.Counter.ReadFromDisk5min)
                counter.Data = Convert.ToInt64(session.Read_last_5min);
            else if (type == PerfCounterZAB.Counter.BDCalls5Min)
                counter.Data = Convert.ToInt64(session.Calls_last_5min);
            else if (type == PerfCounterZAB.Counter.MemoryCurent)
                counter.Data = Convert.ToInt64(session.Memory_current);
            return counter;
        }
        /// <summary>
        /// Имя кластера
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Хост кластера
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// Id кластера
        /// </summary>
        public string Cluster { get; set; } = string.Empty;
        /// <summary>
        /// Список баз в кластере
        /// </summary>
        public List<InfobaseZAB> Infobases { get; set; } = new List<InfobaseZAB>();
        /// <summary>
        /// Список рабочих серверов в кластере
        /// </summary>
        public List<ServerZAB> Servers { get; set; } = new List<ServerZAB>();
        /// <summary>
        /// Список рабочих процессов в кластере
        /// </summary>
        public List<ProcessZAB> Processes { get; set; } = new List<ProcessZAB>();
        /// <summary>
        /// Список счетчиков в кластере (используюется при создании объекта)
        /// </summary>
        public List<PerfCounterZAB> PerfCounters = new List<PerfCounterZAB>();
        /// <summary>
        /// Максимально доступная память для кластера в байтах
        /// </summary>
        public long Max_memory_size { get; set; }
        /// <summary>
        /// Сколько займет памяти рабочий процесс по истечение всех таймаутов (этот параметр обычно не устанавливается)
        /// </summary>
        public int Kill_by_memory_with_dump { get; set; }
    }
}
