// Stand-in for Microsoft.Win32.TaskScheduler (the Windows Task Scheduler wrapper), used by
// Program.cs to register, enable, disable and stop a logon task. The real package needs the
// Windows Task Scheduler: under Mono `new TaskService()` throws and the half-built object's
// finalizer then ends the process, so it cannot be referenced here.
// A logon task is kept as an XDG autostart entry, $XDG_CONFIG_HOME/autostart/<name>.desktop
// (~/.config/autostart when XDG_CONFIG_HOME is unset). Exec= runs the action's program under mono
// with MONO_IOMAP=all, as the README's start command does, so its backslash paths work at logon;
// Comment= holds the description, and Hidden=true marks the task disabled (Hidden=false enabled).
// Running instances are found by scanning /proc/*/cmdline for the program's path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>
    /// The run levels are the two this stub's callers can set; on Linux neither changes how the
    /// autostart entry runs.
    /// </summary>
    public enum TaskRunLevel
    {
        LUA,
        Highest
    }

    public class TaskService : IDisposable
    {
        public TaskService()
        {
            RootFolder = new TaskFolder();
        }

        public TaskFolder RootFolder { get; private set; }

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        /// <summary>Reads the autostart entry back; null when there is none.</summary>
        public Task GetTask(string name)
        {
            string file = DesktopFile.PathFor(name);
            if (!File.Exists(file))
            {
                return null;
            }
            return new Task(name, DesktopFile.Read(file));
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike the library, where it releases the connection
        /// to the Task Scheduler service.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class TaskFolder
    {
        /// <summary>
        /// This stub registers a task by writing its autostart file, which replaces any earlier one
        /// of the same name. A definition without a first action, or whose first action has no
        /// path, throws InvalidOperationException.
        /// </summary>
        public Task RegisterTaskDefinition(string name, TaskDefinition definition)
        {
            DesktopFile.Write(name, definition);
            return new Task(name, definition);
        }
    }

    public class Task
    {
        /// <summary>
        /// This constructor is public in this stub; the library gives Task no public constructor.
        /// </summary>
        public Task(string name, TaskDefinition definition)
        {
            Name = name;
            Definition = definition;
        }

        public string Name { get; private set; }

        public TaskDefinition Definition { get; private set; }

        public void RegisterChanges()
        {
            DesktopFile.Write(Name, Definition);
        }

        /// <summary>Ids of the running processes of the task's program, other than this one.</summary>
        public IEnumerable<int> GetInstances()
        {
            var found = new List<int>();
            if (Definition.Actions.Count == 0 || string.IsNullOrEmpty(Definition.Actions[0].Path))
            {
                return found;
            }
            string program = Path.GetFullPath(Definition.Actions[0].Path);
            int self = System.Diagnostics.Process.GetCurrentProcess().Id;
            string[] dirs;
            try
            {
                dirs = Directory.GetDirectories("/proc");
            }
            catch
            {
                return found;
            }
            foreach (string dir in dirs)
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid) || pid == self)
                {
                    continue;
                }
                try
                {
                    if (Runs(dir, program))
                    {
                        found.Add(pid);
                    }
                }
                catch
                {
                    // the process ended or is not readable
                }
            }
            return found;
        }

        /// <summary>Kills the running processes of the task's program, never this process.</summary>
        public void Stop()
        {
            foreach (int pid in GetInstances())
            {
                try
                {
                    using (var p = System.Diagnostics.Process.GetProcessById(pid))
                    {
                        p.Kill();
                    }
                }
                catch
                {
                    // already gone
                }
            }
        }

        // True when the process runs `program`, either directly or as "mono [options] program".
        static bool Runs(string procDir, string program)
        {
            string[] args = File.ReadAllText(Path.Combine(procDir, "cmdline")).Split('\0');
            if (args.Length == 0 || args[0] == "")
            {
                return false;
            }
            string exe = null;
            if (Path.GetFileName(args[0]).StartsWith("mono", StringComparison.Ordinal))
            {
                for (int i = 1; i < args.Length; i++)
                {
                    if (!args[i].StartsWith("-", StringComparison.Ordinal))
                    {
                        exe = args[i];
                        break;
                    }
                }
            }
            else
            {
                exe = args[0];
            }
            if (string.IsNullOrEmpty(exe))
            {
                return false;
            }
            if (!Path.IsPathRooted(exe))
            {
                string cwd = ReadLink(Path.Combine(procDir, "cwd"));
                if (cwd == null)
                {
                    return false;
                }
                exe = Path.Combine(cwd, exe);
            }
            return Path.GetFullPath(exe) == program;
        }

        [DllImport("libc", SetLastError = true)]
        static extern IntPtr readlink(string path, byte[] buffer, IntPtr size);

        static string ReadLink(string path)
        {
            var buffer = new byte[4096];
            long n = readlink(path, buffer, (IntPtr)buffer.Length).ToInt64();
            return n <= 0 ? null : Encoding.UTF8.GetString(buffer, 0, (int)n);
        }
    }

    public class TaskDefinition
    {
        public TaskDefinition()
        {
            RegistrationInfo = new TaskRegistrationInfo();
            Principal = new TaskPrincipal();
            Triggers = new List<LogonTrigger>();
            Actions = new List<ExecAction>();
            Settings = new TaskSettings();
        }

        public TaskRegistrationInfo RegistrationInfo { get; private set; }
        public TaskPrincipal Principal { get; private set; }
        /// <summary>
        /// Triggers holds only LogonTrigger objects here, unlike the library's TriggerCollection,
        /// which takes any trigger type. Read always adds one LogonTrigger.
        /// </summary>
        public List<LogonTrigger> Triggers { get; private set; }
        /// <summary>
        /// Only the first action is written to the autostart file, unlike the library, which runs
        /// each action in turn; any further ones are lost on the next Read.
        /// </summary>
        public List<ExecAction> Actions { get; private set; }
        public TaskSettings Settings { get; private set; }
    }

    public class TaskRegistrationInfo
    {
        public string Description { get; set; }
    }

    public class TaskPrincipal
    {
        // An autostart entry runs as the logged-in user; the run level is kept but has no effect.
        public TaskRunLevel RunLevel { get; set; }
    }

    public class TaskSettings
    {
        public TaskSettings()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }
        // Kept for the caller; an autostart entry has no equivalent for these.
        public bool StartWhenAvailable { get; set; }
        public bool AllowDemandStart { get; set; }
        public bool StopIfGoingOnBatteries { get; set; }
        public bool DisallowStartOnRemoteAppSession { get; set; }
        public bool DisallowStartIfOnBatteries { get; set; }
        /// <summary>
        /// This defaults to TimeSpan.Zero in this stub, unlike the library, whose default is 72
        /// hours.
        /// </summary>
        public TimeSpan ExecutionTimeLimit { get; set; }
    }

    /// <summary>Starts the task when the user logs in (the only trigger an autostart entry has).</summary>
    public class LogonTrigger
    {
    }

    public class ExecAction
    {
        public ExecAction(string path, string arguments, string workingDirectory)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public string Path { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
    }

    // Writes and reads the XDG autostart .desktop file that holds a task.
    static class DesktopFile
    {
        public static string PathFor(string name)
        {
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            if (string.IsNullOrEmpty(config))
            {
                config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
            }
            string file = name.Replace('/', '_').Replace('\\', '_') + ".desktop";
            return Path.Combine(Path.Combine(config, "autostart"), file);
        }

        const string Launcher = "env MONO_IOMAP=all ";

        public static void Write(string name, TaskDefinition definition)
        {
            if (definition.Actions.Count == 0 || string.IsNullOrEmpty(definition.Actions[0].Path))
            {
                throw new InvalidOperationException("The task has no program to run.");
            }
            ExecAction action = definition.Actions[0];
            string exec = Launcher + "mono " + QuoteArgument(action.Path);
            if (!string.IsNullOrEmpty(action.Arguments))
            {
                exec += " " + action.Arguments;
            }
            var text = new StringBuilder();
            text.Append("[Desktop Entry]\n");
            text.Append("Type=Application\n");
            text.Append("Name=" + EscapeValue(name) + "\n");
            text.Append("Comment=" + EscapeValue(definition.RegistrationInfo.Description ?? "") + "\n");
            text.Append("Exec=" + EscapeValue(exec.Replace("%", "%%")) + "\n");
            if (!string.IsNullOrEmpty(action.WorkingDirectory))
            {
                text.Append("Path=" + EscapeValue(action.WorkingDirectory) + "\n");
            }
            text.Append("Terminal=false\n");
            text.Append("Hidden=" + (definition.Settings.Enabled ? "false" : "true") + "\n");

            string file = PathFor(name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text.ToString());
        }

        public static TaskDefinition Read(string file)
        {
            var values = new Dictionary<string, string>();
            bool inEntry = false;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.StartsWith("[", StringComparison.Ordinal))
                {
                    inEntry = line == "[Desktop Entry]";
                    continue;
                }
                int eq = line.IndexOf('=');
                if (!inEntry || eq <= 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                values[line.Substring(0, eq).Trim()] = UnescapeValue(line.Substring(eq + 1).Trim());
            }

            var definition = new TaskDefinition();
            string value;
            definition.RegistrationInfo.Description = values.TryGetValue("Comment", out value) ? value : "";
            definition.Settings.Enabled = !(values.TryGetValue("Hidden", out value) && value.ToLowerInvariant() == "true");
            definition.Triggers.Add(new LogonTrigger());
            if (values.TryGetValue("Exec", out value))
            {
                string path, arguments;
                SplitExec(value.Replace("%%", "%"), out path, out arguments);
                string workingDirectory;
                values.TryGetValue("Path", out workingDirectory);
                definition.Actions.Add(new ExecAction(path, arguments, workingDirectory));
            }
            return definition;
        }

        // Exec quoting: inside double quotes, " ` $ and \ are escaped with a backslash.
        static string QuoteArgument(string s)
        {
            var b = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '`' || c == '$' || c == '\\')
                {
                    b.Append('\\');
                }
                b.Append(c);
            }
            return b.Append('"').ToString();
        }

        // Takes "[env MONO_IOMAP=all ]mono <program> <arguments>" apart; the program may be quoted.
        static void SplitExec(string exec, out string path, out string arguments)
        {
            string rest = exec.Trim();
            if (rest.StartsWith(Launcher, StringComparison.Ordinal))
            {
                rest = rest.Substring(Launcher.Length).TrimStart();
            }
            if (rest.StartsWith("mono ", StringComparison.Ordinal))
            {
                rest = rest.Substring(5).TrimStart();
            }
            var b = new StringBuilder();
            int i = 0;
            if (rest.StartsWith("\"", StringComparison.Ordinal))
            {
                for (i = 1; i < rest.Length && rest[i] != '"'; i++)
                {
                    if (rest[i] == '\\' && i + 1 < rest.Length)
                    {
                        i++;
                    }
                    b.Append(rest[i]);
                }
                i++;
            }
            else
            {
                for (; i < rest.Length && rest[i] != ' '; i++)
                {
                    b.Append(rest[i]);
                }
            }
            path = b.ToString();
            arguments = i < rest.Length ? rest.Substring(i).Trim() : null;
            if (arguments == "")
            {
                arguments = null;
            }
        }

        // Value escapes of the desktop entry format: \\ \n \t \r \s.
        static string EscapeValue(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t").Replace("\r", "\\r");
        }

        static string UnescapeValue(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    switch (s[i])
                    {
                        case 'n': b.Append('\n'); break;
                        case 't': b.Append('\t'); break;
                        case 'r': b.Append('\r'); break;
                        case 's': b.Append(' '); break;
                        case '\\': b.Append('\\'); break;
                        default: b.Append('\\').Append(s[i]); break;
                    }
                }
                else
                {
                    b.Append(s[i]);
                }
            }
            return b.ToString();
        }
    }
}
