/*
 * Runs the cluster admin utility as a child process and turns its text output into typed model
 * objects. Output is split into records at blank lines and into key-value pairs at colons, then
 * keys become property names and values are converted by reflection to each property's type.
 */
using NLog;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using static ZabbixAsistantDB.DbTools;

namespace ZabbixAsistant
{
    public static class Tools
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Records are separated by CRLF CRLF and lines by CRLF; text before a line's first colon
        /// is the key, the rest the value. The value pieces are rejoined without separators, so a
        /// timestamp shown as yyyy-MM-ddTHH:mm:ss becomes yyyy-MM-ddTHHmmss, the format
        /// ConvertValue parses. A repeated key within one record makes ToDictionary throw.
        /// </summary>
        private static List<Dictionary<string, string>> StringToDict(string input)
        {
            return input.Split("\r\n\r\n").Where(S => !string.IsNullOrEmpty(S)).Select(exp =>
                exp.Split("\r\n").Select(part => part.Split(":"))
                .ToDictionary(D => PrepareKeyString(D[0]), D => PrepareValueString(D.Skip(1).ToList()))).ToList();
        }

        /// <summary>
        /// Creates each object through its parameterless constructor and sets the public property
        /// whose name equals the prepared key exactly; keys with no such property are skipped
        /// because propertyInfo is null.
        /// </summary>
        private static List<ClassType> DicToClass<ClassType>(List<Dictionary<string, string>> DictList)
        {

            List<ClassType> Result = new List<ClassType>();
            foreach (Dictionary<string, string> Dict in DictList)
            {
                ClassType obj = Activator.CreateInstance<ClassType>();
                if (obj != null)
                {

                    foreach (var item in Dict)
                    {
                        PropertyInfo? propertyInfo = obj.GetType().GetProperty(item.Key);
                        Type? type = propertyInfo?.PropertyType;
                        object? newValue = ConvertValue(item.Value, type, item.Key);
                        propertyInfo?.SetValue(obj, newValue);
                    }
                    Result.Add(obj);
                }
            }
            return Result;
        }

        public static List<ClassType> GetClassListFromRAC<ClassType>(string connectionline)
        {
            return DicToClass<ClassType>(StringToDict(GetStringFromRAC(connectionline)));
        }
        public static List<ClassType> GetClassListFromRAC<ClassType>(string connectionline, string ip, string racpath, int port = Operations.CPort)
        {
            return DicToClass<ClassType>(StringToDict(GetStringFromRAC(connectionline, ip, racpath, port)));
        }
        /// <summary>
        /// Settings override the address and port passed in, and the utility path comes from
        /// settings or else from the running server process. If neither yields a path, FileName is
        /// null and Start throws, which Entry catches and logs.
        /// </summary>
        private static string GetStringFromRAC(string connectionline, string ip = "localhost", int port = Operations.CPort)
        {
            if (!string.IsNullOrEmpty(Setting.RASIP))
            {
                ip = Setting.RASIP;
            }
            if (Setting.RASPort != 0)
            {
                port = Setting.RASPort;
            }
            string RACPath = string.IsNullOrEmpty(Setting.RACPath) ? FindProcessPath() : Setting.RACPath;
            using Process p = new Process();
            p.StartInfo = new ProcessStartInfo()
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                FileName = RACPath,
                Arguments = $"{ip}:{port} " + connectionline
            };
            p.Start();
            // Output is read to the end before waiting for exit so the child cannot block on a
            // full pipe; standard error is not redirected, so on error the parse yields no
            // records.
            var result = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return result;
        }
        /// <summary>
        /// Used when the caller supplies the endpoint and utility path; unlike the overload above,
        /// it ignores all settings.
        /// </summary>
        private static string GetStringFromRAC(string connectionline, string ip, string RACPath, int port)
        {
            using Process p = new Process();
            p.StartInfo = new ProcessStartInfo()
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                FileName = RACPath,
                Arguments = $"{ip}:{port} " + connectionline
            };
            p.Start();
            var result = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return result;
        }
        public static ClassType GetClassFromRAC<ClassType>(string connectionline)
        {
            return DicToClass<ClassType>(StringToDict(GetStringFromRAC(connectionline))).FirstOrDefault();
        }
        public static ClassType GetClassFromRAC<ClassType>(string connectionline, string ip, string RACPath, int port)
        {
            return DicToClass<ClassType>(StringToDict(GetStringFromRAC(connectionline, ip, RACPath, port))).FirstOrDefault();
        }
        /// <summary>
        /// Wraps a value in double quotes for the command line, escaping embedded quotes and
        /// doubling backslashes before them or before the closing quote: a"b becomes "a\"b", C:\x\
        /// becomes "C:\x\\", null becomes "".
        /// </summary>
        internal static string Quote(string? value)
        {
            string escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", "$1$1\\\"");
            return "\"" + Regex.Replace(escaped, @"(\\+)$", "$1$1") + "\"";
        }
        private static string FindProcessPath()
        {
            // Derives the utility path by replacing ras.exe with rac.exe in the path of a running
            // process named ras; null if none is running.
            Process[] found = Process.GetProcessesByName("ras");
            try { return found.FirstOrDefault()?.MainModule?.FileName?.Replace("ras.exe", "rac.exe"); }
            finally { foreach (Process process in found) process.Dispose(); }
        }
        private static object? ConvertValue(string value, Type? type, string valuename)
        {
            try
            {
                if (string.IsNullOrEmpty(value)) { return null; }
                if (type == typeof(string))
                {
                    return value;
                }
                if (type == typeof(int?) || type == typeof(int))
                {
                    return Convert.ToInt32(value);
                }
                if (type == typeof(Int64?) || type == typeof(Int64))
                {
                    return Convert.ToInt64(value);
                }
                if (type == typeof(bool?) || type == typeof(bool))
                {
                    var GetFalse = new List<string>();
                    GetFalse.Add("off");
                    GetFalse.Add("no");
                    GetFalse.Add("deny");
                    var GetTrue = new List<string>() { "on", "yes", "allow" };

                    // False words are tested first, so off gives false and yes gives true.
                    if (GetFalse.Any(value.Contains)) { return false; }
                    if (GetTrue.Any(value.Contains)) { return true; }

                }
                if (type == typeof(double?) || type == typeof(double))
                {
                    // rac writes a dot before the fraction whatever the culture.
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                if (type == typeof(DateTime?) || type == typeof(DateTime))
                {
                    return DateTime.ParseExact(value, "yyyy-MM-ddTHHmmss", CultureInfo.InvariantCulture);
                }
                return value;
            }
            catch (Exception ex)
            {
                // The failure is logged with value, type and key, and null is returned so the
                // remaining properties are still set.
                Logger.Error($"Ошибка преобразования данных: {value} в {type?.Name} ({valuename}) - {ex}");
                return null;
            }
        }
        private static string PrepareKeyString(string s)
        {
            // Capitalizes the first character and turns dashes into underscores, so agent-host
            // becomes Agent_host.
            return (s[0].ToString().ToUpper() + s[1..]).Replace("-", "_").Trim();
        }
        private static string PrepareValueString(List<string> s)
        {
            var SB = new StringBuilder();
            s.ForEach(S => SB.Append(S));
            // All double quotes and backslashes are removed after trimming, so a quoted value
            // loses its quotes.
            return SB.ToString().Trim().Replace("\"", "").Replace("\\", "");
        }
    }
}
