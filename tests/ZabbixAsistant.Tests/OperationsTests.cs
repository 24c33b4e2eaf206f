/*
 * The agent's public calls of single items, licences and lock filters, and the RAS endpoint that
 * reaches rac: from the settings, or given with each call.
 */
using System.Globalization;
using Xunit;
using ZabbixAsistant;

public class OperationsTests
{
    readonly Operations operations = new();

    [Fact]
    public void EndpointComesFromSettingsOrFromTheCall()
    {
        Workspace.Use(Workspace.Cluster, "127.0.0.1:1641");
        Assert.Empty(operations.Cluster_List_Get());

        Workspace.Use(Workspace.Cluster, "127.0.0.1:1641", S => (S.RASIP, S.RASPort) = ("127.0.0.1", 1641));
        Assert.Equal("c1", operations.Cluster_List_Get().Single().Cluster);

        // RACPath points at a missing file, so this result can only come from the rac path, IP and
        // port passed with the call.
        Workspace.Use(Workspace.Cluster, "127.0.0.1:1641", S => S.RACPath = "/nonexistent/rac");
        Assert.Equal("c1", operations.Cluster_List_Get("127.0.0.1", Workspace.Rac, 1641).Single().Cluster);
        Assert.Equal("Boris", operations.Session_Get("c1", "s2", "127.0.0.1", Workspace.Rac, 1641).User_name);
    }

    [Fact]
    public void DottedNumbersReadAlikeInEveryCulture()
    {
        Workspace.Use(Workspace.Cluster);
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            foreach (string name in new[] { "en-US", "ru-RU" })
            {
                // ru-RU uses a comma as the decimal separator, so rac's "1.5" reads as 1.5 in both
                // cultures only if it is parsed without regard to culture.
                CultureInfo.CurrentCulture = new CultureInfo(name);
                Assert.Equal(1.5, operations.Process_Get("c1", "p1").Avg_threads);
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ItemsLicencesAndLocksComeAsAsked()
    {
        // Adds a second cluster whose ids contain quotes and backslashes, to check that such ids
        // reach rac unchanged and still match.
        Workspace.Use(Workspace.Cluster + """
            , {"cluster": "q\"b\\s\\", "name": "Odd", "infobase": [{"infobase": "i\"1\\", "name": "oddbase"}]}
            """);

        Assert.Equal("Main", operations.Cluster_Get("c1").Name);
        Assert.Equal("Odd", operations.Cluster_Get("q\"b\\s\\").Name);
        Assert.Equal("oddbase", operations.Infobase_Get("q\"b\\s\\", "i\"1\\").Name);
        Assert.Equal("acc", operations.Infobase_Get("c1", "ib1").Name);
        Assert.Equal("trade", operations.Infobase_Get("c1", "ib2", "admin", "pass\"word").Name);
        Assert.Equal("h2", operations.Server_Get("c1", "sv2").Agent_host);
        Assert.Equal(202, operations.Process_Get("c1", "p2").Pid);
        Assert.Equal("1CV8", operations.Connection_Get("c1", "n2").Application);
        Assert.Equal("Boris", operations.Session_Get("c1", "s2").User_name);

        var processLicense = operations.Process_License_Get("c1", "p1");
        Assert.Equal("P-1", processLicense.Series);
        Assert.Equal(4242, processLicense.Rmngr_pid);
        Assert.Equal("S-1", operations.Session_License_Get("c1", "s1").Series);

        Assert.Equal(new[] { "B" }, operations.Lock_List_Get_ByConnection("c1", "n2").Select(L => L.Descr));
        Assert.Equal(new[] { "A" }, operations.Lock_List_Get_BySession("c1", "s1").Select(L => L.Descr));
        Assert.Equal(new[] { "C" }, operations.Lock_List_Get_ByBase("c1", "ib2").Select(L => L.Descr));
        Assert.Equal(new[] { "A" }, operations.Lock_List_Get("c1", "n1", "s1", "ib1").Select(L => L.Descr));
        // Connection n1 and session s2 belong to different locks, and since the filters combine,
        // no lock matches.
        Assert.Empty(operations.Lock_List_Get("c1", "n1", "s2", "ib1"));
        // With null connection and session, only the infobase filter narrows the list, so both of
        // ib1's locks, A and B, come back.
        Assert.Equal(new[] { "A", "B" }, operations.Lock_List_Get("c1", null!, null!, "ib1").Select(L => L.Descr));
    }
}
