/*
 * Describes one named settings record, stored as a row of the Settings table in the local SQLite
 * file.
 */
namespace ZabbixAsistantDB.Model
{
    /// <summary>
    /// The row flagged IsDefault is the one DbTools loads and caches. The seeded default has
    /// Counters 1, so each process reports only its top session per counter, and ActiveUsersMinutes
    /// 60; a zero there makes TimeOver use the minutes passed to it.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Primary key by Entity Framework Core convention; the seeded default uses 1.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Наименоване (указывается пользователем)
        /// </summary>
        public string? Name { get; set; }
        /// <summary>
        /// Описание (то что вы хотите добавить к описанию настроек)
        /// </summary>
        public string? Description { get; set; }
        /// <summary>
        /// Путь до exe RAC
        /// </summary>
        public string? RACPath { get; set; }
        /// <summary>
        /// Ip RAS (если используется)
        /// </summary>
        public string? RASIP { get; set; }
        /// <summary>
        /// Порт ras (если используется)
        /// </summary>
        public int RASPort { get; set; }
        /// <summary>
        /// Сколько сеансов выводить по каждому экземпляру рабочего процесса
        /// </summary>
        public int Counters { get; set; }
        /// <summary>
        /// Режим работы программы 
        /// </summary>
        public int Mode { get; set; }
        /// <summary>
        /// Через сколько минут считать пользователя отключившимся
        /// </summary>
        public int ActiveUsersMinutes { get; set; }
        /// <summary>
        /// Режим по умолчанию. Не может быть удалена.
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// Логировать приложение
        /// </summary>
        public bool Log { get; set; }
        /// <summary>
        /// Уровень логирования
        /// </summary>
        public int LogLevel { get; set; }
        /// <summary>
        /// Задержка в обновлении
        /// </summary>
        public int RepeatEveryMin { get; set; }
    }
}
