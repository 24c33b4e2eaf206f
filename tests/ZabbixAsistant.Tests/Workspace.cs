/*
 * Shared ground of the tests. In-process tests run with one working folder as the current
 * directory, as the agent does: DbTools keeps Main.db there and the rac stand-in, started by the
 * agent's own code, reads rac.json there. The tests share that folder and DbTools' cached
 * settings, so they run one at a time. Tests of the built agent start it in a folder of its own.
 */
using System.Diagnostics;
using Microsoft.Data.Sqlite;
using Xunit;
using ZabbixAsistantDB;
using ZabbixAsistantDB.Model;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Workspace
{
    public static readonly string Bin = AppContext.BaseDirectory;
    public static readonly string Rac = Path.Combine(Bin, "rac");
    public static readonly string Dir = Directory.CreateTempSubdirectory("zab-tests").FullName;

    static Workspace()
    {
        Directory.SetCurrentDirectory(Dir);
    }

    /// <summary>
    /// Writes the cluster state that rac answers from and points the settings at rac with their
    /// default endpoint and figures; set changes them further. Output files of earlier runs go.
    /// </summary>
    public static void Use(string clusters, string ras = "localhost:1545", Action<Settings>? set = null)
    {
        WriteState(Dir, clusters, ras);
        File.Delete(Path.Combine(Dir, "Full1C.json"));
        File.Delete(Path.Combine(Dir, "Zab1C.json"));
        Settings setting = DbTools.Setting;
        (setting.RACPath, setting.RASIP, setting.RASPort, setting.Mode, setting.Counters, setting.ActiveUsersMinutes) = (Rac, null, 0, 0, 1, 60);
        set?.Invoke(setting);
        DbTools.Setting = setting;
    }

    public static void WriteState(string folder, string clusters, string ras = "localhost:1545") =>
        File.WriteAllText(Path.Combine(folder, "rac.json"), $$"""{"ras": "{{ras}}", "clusters": [{{clusters}}]}""");

    /// <summary>
    /// One cluster: infobases ib1 and ib2; servers on hosts h1 and h2; process p1 on h1 with three
    /// sessions of ib1 (thin Anna active, fat Boris idle, a background job) and p2 on h2 with a
    /// web service session of ib2; a connection and a lock for each client session.
    /// </summary>
    public static string Cluster => $$"""
        {"cluster": "c1", "name": "Main", "host": "h1",
         "infobase": [{"infobase": "ib1", "name": "acc"}, {"infobase": "ib2", "name": "trade"}],
         "server": [{"server": "sv1", "agent-host": "h1", "name": "one"}, {"server": "sv2", "agent-host": "h2", "name": "two"}],
         "process": [{"process": "p1", "host": "h1", "pid": "101", "avg-threads": "1.5", "licenses": [{"process": "p1", "series": "P-1", "rmngr-pid": "4242"}]},
                     {"process": "p2", "host": "h2", "pid": "202"}],
         "connection": [{"connection": "n1", "process": "p1", "infobase": "ib1", "application": "1CV8C"},
                        {"connection": "n2", "process": "p1", "infobase": "ib1", "application": "1CV8"},
                        {"connection": "n3", "process": "p2", "infobase": "ib2", "application": "WSConnection"}],
         "session": [{"session": "s1", "infobase": "ib1", "connection": "n1", "process": "p1", "user-name": "Anna", "app-id": "1CV8C",
                      "last-active-at": "{{Ago(10)}}", "calls-last-5min": "10", "calls-all": "20", "cpu-time-last-5min": "5",
                      "duration-all-service": "120", "current-service-name": "EventLogService",
                      "licenses": [{"session": "s1", "series": "S-1"}]},
                     {"session": "s2", "infobase": "ib1", "connection": "n2", "process": "p1", "user-name": "Boris", "app-id": "1CV8",
                      "last-active-at": "{{Ago(120)}}", "calls-last-5min": "7", "calls-all": "500", "cpu-time-last-5min": "9"},
                     {"session": "s3", "infobase": "ib1", "process": "p1", "user-name": "reg", "app-id": "BackgroundJob", "calls-last-5min": "4"},
                     {"session": "s4", "infobase": "ib2", "connection": "n3", "process": "p2", "user-name": "web", "app-id": "WSConnection"}],
         "lock": [{"connection": "n1", "session": "s1", "descr": "A"}, {"connection": "n2", "session": "s2", "descr": "B"},
                  {"connection": "n3", "session": "s4", "descr": "C"}]}
        """;

    /// <summary>
    /// Local time some minutes ago in rac's form.
    /// </summary>
    public static string Ago(int minutes) => DateTime.Now.AddMinutes(-minutes).ToString("yyyy-MM-ddTHH:mm:ss");

    /// <summary>
    /// Starts the built agent in folder with standard input held open.
    /// </summary>
    public static Process Start(string folder, string arguments = "")
    {
        var start = new ProcessStartInfo(Path.Combine(Bin, "MonitoringAssistant"), arguments)
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
        };
        return Process.Start(start)!;
    }

    /// <summary>
    /// A fresh folder whose Main.db the agent's first start made, with the settings row then
    /// changed by an SQL SET list, if given, whose values are parameters.
    /// </summary>
    public static string AgentFolder(string? set = null, params (string Name, object Value)[] values)
    {
        string folder = Directory.CreateTempSubdirectory("zab-agent").FullName;
        using Process first = Start(folder);
        Assert.True(first.WaitForExit(60000));
        if (set != null) Sql(folder, "UPDATE Settings SET " + set, values);
        return folder;
    }

    /// <summary>
    /// Runs SQL on the Main.db of folder and returns the first row's values joined by commas.
    /// </summary>
    public static string Sql(string folder, string sql, params (string Name, object Value)[] values)
    {
        using var connection = new SqliteConnection($"Data Source={Path.Combine(folder, "Main.db")};Pooling=False");
        connection.Open();
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in values) command.Parameters.AddWithValue(name, value);
        using SqliteDataReader reader = command.ExecuteReader();
        return reader.Read() ? string.Join(",", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue)) : "";
    }
}
