/*
 * Copies one worker process's figures into a flat monitoring object and adds user and session
 * counts. ClusterZAB matches sessions against its Process value to give counters a Pid. Its
 * activity test shares DbTools.TimeOver and the stored ActiveUsersMinutes with InfobaseZAB.
 */
using System;
using System.Linq;
using ZabbixAsistant.Model;
using ZabbixAsistantDB.Model.Full;

namespace ZabbixAsistantDB.Model.Monitoring
{
    public class ProcessZAB
    {
        /// <summary>
        /// Values from InputProcess are copied as they are, nulls included; only the three counts
        /// are computed.
        /// </summary>
        public ProcessZAB(Process_Single InputProcess)
        {
            Process = InputProcess.Process;
            Pid = InputProcess.Pid;
            Memory_size = InputProcess.Memory_size;
            Started_at = InputProcess.Started_at;
            Connections = InputProcess.Connections;
            Memory_excess_time = InputProcess.Memory_excess_time;
            Avg_call_time = InputProcess.Avg_call_time;
            Avg_db_call_time = InputProcess.Avg_db_call_time;
            Avg_lock_call_time = InputProcess.Avg_lock_call_time;
            Avg_server_call_time = InputProcess.Avg_server_call_time;
            Avg_threads = InputProcess.Avg_threads;
            // Counts connections, not sessions, whose Application contains 1CV8, which takes in
            // both thin and fat clients; connections with no Application are skipped. It can
            // therefore differ from InfobaseZAB.Users, which sums sessions whose App_id is exactly
            // one of the two client ids.
            Users = InputProcess.ConnectionList.Where(C => C.Application!=null && C.Application.Contains("1CV8")).Count();
            // Every session of the process counts, whatever its application, background and
            // service sessions included.
            Sessions = InputProcess.Sessions.Count();
            Host = InputProcess.Host;
            // A missing Last_active_at becomes DateTime.MinValue, whose age far exceeds any limit,
            // so such a session is never active. Example: with ActiveUsersMinutes 60, a client
            // session last active 45 minutes ago counts, and one idle for 61 minutes does not.
            ActiveUsers = InputProcess.Sessions.Where(S => S.App_id != null && S.App_id.Contains("1CV8") && DbTools.TimeOver(S.Last_active_at.GetValueOrDefault(), 60)).Count();

        }
        /// <summary>
        /// имя процесса
        /// </summary>
        public string Process { get; set; }
        /// <summary>
        /// хост процесса
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// id процесса
        /// </summary>
        public int? Pid { get; set; }
        /// <summary>
        /// количество занимаемой памяти рабочим процессом по результатам последней проверки на предельный размер
        /// </summary>
        public long? Memory_size { get; set; }
        /// <summary>
        ///  время запуска рабочего процесса
        /// </summary>
        public DateTime? Started_at { get; set; }
        /// <summary>
        /// количество соединений, установленных клиентскими приложениями с рабочим процессом информационной базы
        /// </summary>
        public int? Connections { get; set; }
        /// <summary>
        ///  сколько времени рабочий процесс превышает заданный лимит памяти
        /// </summary>
        public int? Memory_excess_time { get; set; }
        /// <summary>
        /// среднее время одного вызова в рабочем процессе, включая время, затраченное в СУБД,
        /// сервере приложений и ожиданий блокировок
        /// </summary>
        public double? Avg_call_time { get; set; }
        /// <summary>
        /// среднее время одного вызова в рабочем процессе, затраченное в СУБД
        /// </summary>
        public double? Avg_db_call_time { get; set; }
        /// <summary>
        /// среднее время одного вызова в рабочем процессе, затраченное согласно ожиданиям блокировок
        /// </summary>
        public double? Avg_lock_call_time { get; set; }
        /// <summary>
        /// среднее время одного вызова в рабочем процессе, затраченное в серверах приложений
        /// </summary>
        public double? Avg_server_call_time { get; set; }
        /// <summary>
        /// среднее количество потоков обработки вызовов в рабочем процессе
        /// </summary>
        public double? Avg_threads { get; set; }
        /// <summary>
        /// Количество пользователей
        /// </summary>
        public int Users { get; set; }
        /// <summary>
        /// Активные пользователи
        /// </summary>
        public int ActiveUsers { get; set; }
        /// <summary>
        /// Количество сеансов
        /// </summary>
        public int Sessions { get; set; }
    }
}
