/*
 * The built agent started as its users start it, each run in a working folder of its own: the
 * repeat timer, the error log switch, and doing nothing when given an argument.
 */
using System.Diagnostics;
using Xunit;

public class StartTests
{
    static readonly string Log = Path.Combine(Workspace.Bin, "MonitoringAssistant.log");

    [Fact]
    public void RepeatRunsEveryMinuteUntilEnter()
    {
        string folder = Workspace.AgentFolder("RACPath = $rac, RepeatEveryMin = 1", ("$rac", Workspace.Rac));
        Workspace.WriteState(folder, Workspace.Cluster);
        var clock = Stopwatch.StartNew();
        using Process agent = Workspace.Start(folder);
        while (!File.Exists(Path.Combine(folder, "Full1C.json")) && clock.Elapsed.TotalSeconds < 90) Thread.Sleep(250);
        // The first run comes after one interval of a minute, not at once.
        Assert.InRange(clock.Elapsed.TotalSeconds, 55, 90);
        Assert.False(agent.HasExited);
        agent.StandardInput.WriteLine();
        Assert.True(agent.WaitForExit(10000));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void FailedRunIsLoggedOnlyWithLogOn(int log)
    {
        string missing = "/nonexistent/rac-" + Guid.NewGuid();
        string folder = Workspace.AgentFolder("RACPath = $rac, Log = $log", ("$rac", missing), ("$log", log));
        using Process agent = Workspace.Start(folder);
        Assert.True(agent.WaitForExit(60000));
        Assert.Equal(log == 1, File.Exists(Log) && File.ReadAllText(Log).Contains(missing));
    }

    [Fact]
    public void AnyArgumentRunsNothing()
    {
        string folder = Workspace.AgentFolder("RACPath = $rac", ("$rac", Workspace.Rac));
        Workspace.WriteState(folder, Workspace.Cluster);
        using Process agent = Workspace.Start(folder, "now");
        Assert.True(agent.WaitForExit(60000));
        Assert.False(File.Exists(Path.Combine(folder, "Full1C.json")));
    }
}
