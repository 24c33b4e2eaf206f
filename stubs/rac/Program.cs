/*
 * Stand-in for 1C's rac admin utility and for the RAS and cluster behind it, which cannot be had
 * here. It answers from a cluster state read from rac.json in its working directory:
 * {"ras": "host:port", "clusters": [{cluster fields..., "infobase": [...], "server": [...],
 * "process": [...], "connection": [...], "session": [...], "lock": [...]}]}, every record an object
 * of rac field names to string values; process and session records may hold "licenses": [...].
 * Usage: rac host:port OBJECT [words] [--name=value ...] [--licenses]. The records are printed as
 * "name : value" lines ending in CRLF, each record followed by an empty line, in UTF-8.
 */
using System.Text;
using System.Text.Json.Nodes;

class Program
{
    static readonly string[] Objects = { "cluster", "infobase", "server", "process", "connection", "session", "lock" };
    static readonly string[] NoFilter = { "infobase-user", "infobase-pwd" };

    static int Main(string[] args)
    {
        if (!File.Exists("rac.json"))
            return Fail("rac.json not found in " + Directory.GetCurrentDirectory());
        JsonNode state = JsonNode.Parse(File.ReadAllText("rac.json"))!;
        if (args.Length < 2 || args[0] != (string?)state["ras"])
            return Fail("Ошибка соединения с сервером администрирования " + (args.Length > 0 ? args[0] : ""));
        string what = args[1];
        if (!Objects.Contains(what))
            return Fail("Неизвестный объект: " + what);

        var options = new Dictionary<string, string>();
        foreach (string arg in args.Skip(2).Where(A => A.StartsWith("--")))
        {
            int eq = arg.IndexOf('=');
            options[eq < 0 ? arg[2..] : arg[2..eq]] = eq < 0 ? "" : arg[(eq + 1)..];
        }

        JsonArray clusters = state["clusters"]!.AsArray();
        JsonNode? cluster = null;
        IEnumerable<JsonNode> records;
        if (what == "cluster")
            records = clusters.Select(C => C!);
        else
        {
            options.TryGetValue("cluster", out string? clusterid);
            cluster = clusters.FirstOrDefault(C => Field(C!, "cluster") == clusterid);
            if (cluster == null)
                return Fail("Кластер не найден: " + clusterid);
            options.Remove("cluster");
            records = List(cluster, what);
        }

        foreach (var (name, value) in options.Where(O => O.Value != "" && !NoFilter.Contains(O.Key)))
        {
            if (what == "lock" && name == "infobase")
                // Locks carry no infobase: it is the infobase of the lock's session.
                records = records.Where(L => List(cluster!, "session")
                    .Any(S => Field(S, "session") == Field(L, "session") && Field(S, "infobase") == value));
            else
                records = records.Where(R => Field(R, name) == value);
        }
        if (options.ContainsKey("licenses"))
            records = records.SelectMany(R => List(R, "licenses"));

        var output = new StringBuilder();
        foreach (JsonNode record in records)
        {
            foreach (var (name, value) in record.AsObject())
            {
                if (value is JsonValue)
                    output.Append(name).Append(" : ").Append(value.ToString()).Append("\r\n");
            }
            output.Append("\r\n");
        }
        byte[] bytes = new UTF8Encoding(false).GetBytes(output.ToString());
        using Stream stdout = Console.OpenStandardOutput();
        stdout.Write(bytes);
        return 0;
    }

    static IEnumerable<JsonNode> List(JsonNode node, string name) =>
        (node[name] as JsonArray)?.Select(N => N!) ?? Enumerable.Empty<JsonNode>();

    static string? Field(JsonNode node, string name) => node[name] is JsonValue value ? value.ToString() : null;

    static int Fail(string message)
    {
        Console.Error.WriteLine(message);
        return 1;
    }
}
