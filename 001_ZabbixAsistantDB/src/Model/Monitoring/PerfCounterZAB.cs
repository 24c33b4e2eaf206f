/*
 * One ranked entry for a single session and counter kind, as produced by ClusterZAB for the top
 * sessions of each worker process.
 */
using System;
using ZabbixAsistantDB.Model.Full;

namespace ZabbixAsistantDB.Model.Monitoring
{
    public class PerfCounterZAB
    {
        public PerfCounterZAB(Counter type) => Type = type;
        /// <summary>
        /// Member names become the text of CounterName, so renaming one changes that text and the
        /// grouping by name that ClusterZAB uses to compute Top.
        /// </summary>
        public enum Counter
        {
            BDDurationCall5min = 0,
            BDCallTotal = 1,
            BDCalls5Min = 2,
            Memory5min = 3,
            MemoryCurent = 4,
            ReadFromDisk5min = 5,
            WriteToDisk5min = 6,
            CPU5min = 7
        }
        /// <summary>
        /// Set only by the constructor, since the property is private; CounterName is its only
        /// public view.
        /// </summary>
        private Counter Type { get; set; }
        /// <summary>
        /// Порядковое место для набора (сортировка по count дробит на доп множества, Nato - нет)
        /// </summary>
        public int Top { get; set; }
        /// <summary>
        /// Значение счетчика как строка
        /// </summary>
        public string CounterName => Type.ToString();
        /// <summary>
        /// Id рабочего процесса (используется для создания дополнительного множества для каждого "Top-a" каждого рабочего процесса)
        /// </summary>
        public int? Pid { get; set; }
        /// <summary>
        ///  Фактическое значение 
        /// </summary>
        public double Data { get; set; } = 0;
        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string? UserName { get; set; }
        /// <summary>
        /// Имя базы данных
        /// </summary>
        public string? DatabaseName { get; set; }
        /// <summary>
        /// Приложение
        /// </summary>
        public string? App_id { get; set; }
    }
}
