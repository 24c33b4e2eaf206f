/*
 * Keeps program settings in a local SQLite file: ShareDB maps the Settings table and seeds a
 * default row, and DbTools shares one lazily created context whose first use creates the database.
 * The default row is read once and cached. Setting inserts a fallback row if none was found, and
 * its setter writes changes back. TimeOver uses the cached settings to judge whether a
 * last-activity time is recent.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using ZabbixAsistant.Model;
using ZabbixAsistantDB.Model;
using ZabbixAsistantDB.Model.Full;

namespace ZabbixAsistantDB
{
    public class ShareDB : DbContext
    {
        public DbSet<Settings> Settings { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite("Filename=Main.db");
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // HasData rows are written when EnsureCreated builds a new database, so a fresh file
            // starts with this default row under Id 1.
            modelBuilder.Entity<Settings>()
                .HasData(new Settings { Id = 1, Name = "default", Description = "Стандартные настройки", IsDefault = true, Counters = 1, Mode = 0, ActiveUsersMinutes = 60, RepeatEveryMin = 0 });
        }
    }
    public class DbTools
    {
        private static ShareDB db;
        public static ShareDB DB
        {
            get
            {
                if (db == null)
                {
                    db = new();
                    db.Database.EnsureCreated();
                }
                return db;
            }
        }
        /// <summary>
        /// Runs during DbTools type initialization, before Setting is first read, and goes through
        /// DB, so it opens the shared context and creates the database file if missing.
        /// </summary>
        private static Settings setting = DB.Settings.Where(S => S.IsDefault).FirstOrDefault();
        public static void SetSetting(string? racPath)
        {
            using var db = new ShareDB();
            var set = db.Settings.FirstOrDefault();
            if (set != null)
            {
                set.RACPath = racPath;
                db.SaveChanges();
            }
        }
        public static Settings Setting
        {
            get
            {
                if (setting == null)
                {
                    setting = new Settings { Id = 1, Name = "default", Description = "Стандартные настройки", IsDefault = true, Counters = 1, Mode = 0, ActiveUsersMinutes = 60, RepeatEveryMin = 0, Log = false, LogLevel = 0 };
                    DB.Settings.Add(setting);
                    DB.SaveChanges();
                }
                return setting;
            }
            set
            {
                if (value != null)
                {
                    setting = value;
                    DB.Settings.Update(setting);
                    DB.SaveChanges();
                }
            }
        }
        /// <summary>
        /// True when DT lies less than the limit in minutes before now; a non-zero
        /// ActiveUsersMinutes replaces Min, and a null DT gives false. Example: last active 30
        /// minutes ago with the setting at 60 gives 30 &lt; 60, so true.
        /// </summary>
        public static bool TimeOver(DateTime? DT, int Min = 60)
        {
            if (Setting.ActiveUsersMinutes != 0) Min = Setting.ActiveUsersMinutes;
            return (DateTime.Now - DT)?.TotalMinutes < Min;
        }
    }
}
