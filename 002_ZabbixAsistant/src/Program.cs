/*
 * Runs the cluster snapshot once, or repeatedly on a FluentScheduler timer when a repeat interval
 * is configured, after first applying the logging switch to every NLog rule. Nothing runs when
 * command-line arguments are passed.
 */
using FluentScheduler;
using ZabbixAsistant;
using static ZabbixAsistantDB.DbTools;

class Program
{
    static void Main(string[] args)
    {
        SetErrorLoggingForAllRules();
        if (args.Length == 0)
        {
            int RepeatEvery = Setting.RepeatEveryMin;
            // Zero means a single run; any other value schedules the job every RepeatEvery
            // minutes.
            if (RepeatEvery != 0)
            {
                JobManager.Initialize();
                JobManager.AddJob(
                    () => JsonCreater.Entry(),
                    (s) => s.ToRunEvery(RepeatEvery).Minutes());
                // Blocks until Enter is pressed so the process, and with it the scheduled job,
                // stays alive.
                Console.ReadLine();
            }
            else
            {
                JsonCreater.Entry();
            }
        }
        void SetErrorLoggingForAllRules()
        {
            if (Setting.Log == true)
            {
                foreach (var rule in NLog.LogManager.Configuration.LoggingRules)
                    rule.EnableLoggingForLevel(NLog.LogLevel.Error);
            }
            else
                foreach (var rule in NLog.LogManager.Configuration.LoggingRules)
                    rule.DisableLoggingForLevel(NLog.LogLevel.Error);
            NLog.LogManager.ReconfigExistingLoggers();
        }
    }
}
