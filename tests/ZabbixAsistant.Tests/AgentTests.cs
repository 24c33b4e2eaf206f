/*
 * The agent's three main jobs through its own joins: the settings store, and JsonCreater.Entry
 * writing the full and the monitoring file from what rac reports.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using ZabbixAsistant;
using ZabbixAsistantDB;

public class AgentTests
{
    [Fact]
    public void FirstStartSeedsTheDefaultRowAndTheSetterSaves()
    {
        // AgentFolder starts the built agent once in a fresh folder and changes nothing, so this
        // row is the one that first start seeded into Main.db.
        string folder = Workspace.AgentFolder();
        // The expected string is the SELECT's columns in order, joined by commas: Id 1, Name
        // default, IsDefault 1, Counters 1, Mode 0, ActiveUsersMinutes 60 and RepeatEveryMin 0.
        Assert.Equal("1,default,1,1,0,60,0", Workspace.Sql(folder,
            "SELECT Id, Name, IsDefault, Counters, Mode, ActiveUsersMinutes, RepeatEveryMin FROM Settings"));

        // Use saves the settings through DbTools.Setting with ActiveUsersMinutes set to 45, and
        // reading Main.db in Dir directly shows the value reached the database, not only the
        // cached settings.
        Workspace.Use("", set: S => S.ActiveUsersMinutes = 45);
        Assert.Equal("45", Workspace.Sql(Workspace.Dir, "SELECT ActiveUsersMinutes FROM Settings WHERE Id = 1"));

        DbTools.SetSetting("/opt/1cv8/rac");
        Assert.Equal("/opt/1cv8/rac", Workspace.Sql(Workspace.Dir, "SELECT RACPath FROM Settings WHERE Id = 1"));
    }

    [Fact]
    public void FullModeWritesTheClusterTree()
    {
        // Use leaves Mode at 0 and deletes earlier output, so the Full1C.json read below comes
        // from this Entry call.
        Workspace.Use(Workspace.Cluster);
        JsonCreater.Entry();

        JToken cluster = JArray.Parse(File.ReadAllText("Full1C.json")).Single();
        JToken acc = cluster["Infobases"]![0]!;
        // ib1's sessions keep rac.json's order: s1, s2, s3. The session s4 belongs to ib2.
        Assert.Equal(new[] { "s1", "s2", "s3" }, acc["Sessions"]!.Select(S => (string)S["Session"]!));
        Assert.Equal(120, (int)acc["Sessions"]![0]!["Duration_all_service"]!);
        Assert.Equal("EventLogService", acc["Sessions"]![0]!["Current_service_name"]);
        // Locks are grouped by their session's infobase: A and B hold sessions s1 and s2 of ib1,
        // while C's session s4 is of ib2.
        Assert.Equal(new[] { "A", "B" }, acc["Locks"]!.Select(L => (string)L["Descr"]!));
        Assert.Equal(new[] { "n1", "n2" }, acc["Connections"]!.Select(C => (string)C["Connection"]!));
        Assert.Equal("C", cluster["Infobases"]![1]!["Locks"]!.Single()["Descr"]);

        JToken[] servers = cluster["Servers"]!.ToArray();
        // p1 runs on host h1, which is sv1's agent-host, and p2 on h2 is sv2's.
        JToken p1 = servers[0]["Processes"]!.Single();
        Assert.Equal("p1", p1["Process"]);
        Assert.Equal(new[] { "s1", "s2", "s3" }, p1["Sessions"]!.Select(S => (string)S["Session"]!));
        Assert.Equal(new[] { "n1", "n2" }, p1["ConnectionList"]!.Select(C => (string)C["Connection"]!));
        Assert.Equal("p2", servers[1]["Processes"]!.Single()["Process"]);
    }

    [Fact]
    public void MonitoringModeWritesCountsAndRankedCounters()
    {
        // Mode 1 makes Entry write Zab1C.json, and this test expects two ranked entries per
        // counter.
        Workspace.Use(Workspace.Cluster, set: S => (S.Mode, S.Counters) = (1, 2));
        JsonCreater.Entry();

        JObject zab = JObject.Parse(File.ReadAllText("Zab1C.json"));
        JToken acc = zab["Infobases"]![0]!;
        // ActiveUsers is 1 because Anna was last active 10 minutes ago, within the 60
        // ActiveUsersMinutes, while Boris was active 120 minutes ago.
        Assert.Equal((3, 1, 1, 1, 2, 1), ((int)acc["Sessions"]!, (int)acc["ThinClientSessions"]!, (int)acc["FatClientSessions"]!,
            (int)acc["BackgroundJobSessions"]!, (int)acc["Users"]!, (int)acc["ActiveUsers"]!));
        Assert.Equal(1, (int)zab["Infobases"]![1]!["WebServiceSessions"]!);
        Assert.Equal(new[] { "sv1", "sv2" }, zab["Servers"]!.Select(S => (string)S["Server"]!));

        JToken p1 = zab["Processes"]![0]!;
        Assert.Equal((101, 2, 3, 1), ((int)p1["Pid"]!, (int)p1["Users"]!, (int)p1["Sessions"]!, (int)p1["ActiveUsers"]!));

        var calls = zab["PerfCounters"]!.Where(C => (string)C["CounterName"]! == "BDCalls5Min").ToArray();
        // BDCalls5Min ranks by calls-last-5min, highest first: Anna with 10 gets Top 1, Boris with
        // 7 gets Top 2.
        Assert.Equal(new[] { "Anna", "Boris" }, calls.Select(C => (string)C["UserName"]!));
        Assert.Equal(new[] { 1, 2 }, calls.Select(C => (int)C["Top"]!));
        Assert.Equal(new[] { 10.0, 7.0 }, calls.Select(C => (double)C["Data"]!));
        Assert.All(calls, C => Assert.Equal((101, "acc"), ((int)C["Pid"]!, (string)C["DatabaseName"]!)));
        // CPU5min ranks by cpu-time-last-5min, so Boris with 9 comes before Anna with 5.
        Assert.Equal(new[] { "Boris", "Anna" }, zab["PerfCounters"]!.Where(C => (string)C["CounterName"]! == "CPU5min").Select(C => (string)C["UserName"]!));
    }
}
